namespace Ms.Caching;

/// <summary>
/// 缓存级别
/// </summary>
public enum CacheLevel
{
    First,
    Second
}
