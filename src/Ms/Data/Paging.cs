namespace Ms.Data;

/// <summary>
/// 分页结果
/// </summary>
public class Paging<T>
{
    public Paging(IList<T> items, int pageIndex, int pageSize, int totalCount)
    {
        Items = items;
        PageIndex = pageIndex;
        PageSize = pageSize;
        TotalCount = totalCount;
    }

    /// <summary>
    /// 当前页的数据
    /// </summary>
    public IList<T> Items { get; }

    /// <summary>
    /// 页码，从1开始
    /// </summary>
    public int PageIndex { get; }

    /// <summary>
    /// 每页条数
    /// </summary>
    public int PageSize { get; }

    /// <summary>
    /// 总条数
    /// </summary>
    public int TotalCount { get; }
}
