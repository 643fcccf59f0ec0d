namespace Ms;
/// <summary>
/// 标记自动注入的特性
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
public class AutoDependencyAttribute : Attribute
{
    /// <summary>
    /// 注入类型
    /// </summary>
    public InjectTypes InjectType { get; }
    /// <summary>
    /// 注入的拦截器
    /// </summary>
    public Type[] InterceptorServiceTypes { get; }

    /// <summary>
    /// 是否启用属性注入
    /// </summary>
    public bool PropertiesAutowired { get; set; }

    /// <summary>
    /// AutoDependencyAttribute构造函数
    /// </summary>
    /// <param name="injectType"></param>
    /// <param name="interceptorServiceTypes"></param>
    public AutoDependencyAttribute(InjectTypes injectType, params Type[] interceptorServiceTypes)
    {
        this.InjectType = injectType;
        this.InterceptorServiceTypes = interceptorServiceTypes;
    }
}
