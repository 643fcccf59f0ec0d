using System.ComponentModel.DataAnnotations.Schema;

namespace System.Linq;

/// <summary>
/// 映射特性
/// <br />[Mapped(propertyNamePath)]
/// <br />用于Dto映射时查找对象属性(Select&lt;TSource, TResult&gt;)
/// </summary>
public class MappedAttribute : Attribute
{
    /// <summary>
    /// 属性链名称; 如存在属性RefUser.Name; 则这里就为["RefUser"]
    /// <br />如果为null,则表示在当前对象下获取属性
    /// </summary>
    public string[]? EntityNames { get; }

    /// <summary>
    /// 映射的属性名称
    /// </summary>
    public string PropertyName { get; }

    /// <summary>
    /// 映射到属性上
    /// </summary>
    /// <param name="propertyNamePath">属性路径, 如CreateUser.RealName</param>
    public MappedAttribute(string propertyNamePath)
    {
        if (string.IsNullOrEmpty(propertyNamePath))
        {
            throw new ArgumentNullException(nameof(propertyNamePath));
        }

        // For example, "CreateUser.RealName" gives EntityNames ["CreateUser"] and PropertyName
        // "RealName"; a single name leaves EntityNames null.
        var members = propertyNamePath.Split(".");
        PropertyName = members[members.Length - 1];
        EntityNames = members.Length >= 2 ? members[..^1] : null;
    }
}
