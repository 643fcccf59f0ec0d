/*
 * A ForeignKeyAttribute that also carries a delete behavior chosen by the caller. The behavior
 * defaults to Restrict, and the name passes through to the base attribute unchanged.
 */
namespace System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// 自定义的外键特性
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class HnForeignKeyAttribute : ForeignKeyAttribute
{
    /// <summary>
    /// 获取与级联删除键相关DeleteBehavior值
    /// </summary>
    public HnDeleteBehavior DeleteBehavior { get; }

    /// <summary>
    /// 自定义的外键特性
    /// </summary>
    /// <param name="name">主键的字段名,多个用,</param>
    public HnForeignKeyAttribute(string name, HnDeleteBehavior behavior = HnDeleteBehavior.Restrict) : base(name)
    {
        // The behavior is set once here, and the property is read-only afterwards.
        DeleteBehavior = behavior;
    }
}
