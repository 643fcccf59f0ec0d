namespace Ms.Database;

/// <summary>
/// 有排序号的实体
/// </summary>
public interface IOrder
{
    int Order { get; set; }
}
