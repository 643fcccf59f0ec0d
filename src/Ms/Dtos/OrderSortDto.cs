namespace Ms.Dtos;

/// <summary>
/// 排序参数
/// </summary>
public class OrderSortDto
{
    /// <summary>
    /// 排序字段
    /// </summary>
    public string? Order { get; set; }

    /// <summary>
    /// asc为升序，其余为降序
    /// </summary>
    public string? Sort { get; set; }
}
