namespace Ms.Database;

/// <summary>
/// 有修改时间的实体
/// </summary>
public interface IModified
{
    DateTime? Modified { get; set; }
}
