/*
 * Removal reasons, cast by position from MemoryCache's reasons, so keep this order.
 */
namespace Ms.Caching;

/// <summary>
/// 缓存移除的原因
/// </summary>
public enum EntryRemovedReason
{
    Removed,
    Expired,
    Evicted,
    ChangeMonitorChanged,
    CacheSpecificEviction
}
