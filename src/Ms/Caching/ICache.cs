/*
 * Operations on one cache region: get, set with no expiry or an absolute or sliding one, remove by
 * key, keys or prefix, renew a key's expiry, and list keys.
 */
namespace Ms.Caching;
//
// Summary:
//     缓存操作接口
public interface ICache : IDisposable
{
    object Get(string key);
    /// <summary>
    /// RuntimeMemoryCache returns default(T) for a missing or mistyped value.
    /// </summary>
    T Get<T>(string key);
    void Set(string key, object value);
    void Set(string key, object value, DateTime absoluteExpiration);
    void Set(string key, object value, TimeSpan slidingExpiration);
    void Remove(string key);
    void Remove(string[] keys);
    void RemoveByPrefix(string prefix);
    void Clear();
    void KeyExpire(string key, DateTime absoluteExpiration);
    void KeyExpire(string key, TimeSpan slidingExpiration);
    bool ContainsKey(string key);
    string[] GetAllKey();

    /// <summary>
    /// 移除通知回调
    /// </summary>
    EntryRemovedEventHandler RemovedCallback { get; set; }
}
