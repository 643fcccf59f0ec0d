namespace Ms.Database;

/// <summary>
/// 有创建时间的实体
/// </summary>
public interface ICreated
{
    DateTime Created { get; set; }
}
