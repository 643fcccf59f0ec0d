/*
 * Paging input that defaults to the first page of 20 rows.
 */
namespace Ms.Dtos;

/// <summary>
/// 分页查询参数
/// </summary>
public class PagingQueryDto
{
    public int PageSize { get; set; } = 20;

    public int PageIndex { get; set; } = 1;
}
