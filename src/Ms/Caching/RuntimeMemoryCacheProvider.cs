using System.Collections.Concurrent;
using Ms.Extensions;

namespace Ms.Caching
{
    /// <summary>
    /// In-process cache provider over System.Runtime.Caching. Each "db{db}@{region}" gets its own
    /// cache, made on first request and returned again on every later one.
    /// </summary>
    public class RuntimeMemoryCacheProvider : ICacheProvider
    {
        private readonly ConcurrentDictionary<string, ICache> _caches = new ConcurrentDictionary<string, ICache>();

        public ICache GetCache(string region, int db)
        {
            return _caches.GetOrAddForSafe($"db{db}@{region}", key => new RuntimeMemoryCache(key));
        }
    }
}
