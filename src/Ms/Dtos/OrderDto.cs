namespace Ms.Dtos;

/// <summary>
/// 多字段排序参数
/// </summary>
public class OrderDto
{
    public OrderSortDto[]? Sorts { get; set; }
}
