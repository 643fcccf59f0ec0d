/*
 * Each region cache wraps a MemoryCache: reads and writes pass straight through, and every write
 * builds a fresh policy whose removal callback forwards key and reason to OnRemovedCallback.
 * KeyExpire re-sets the current value under a new policy, and replacing an entry raises a Removed
 * callback for the old one; _renewing marks the key during that re-set so the replacement goes
 * unreported. Bulk removals run key by key through Remove, so each removed entry still reports.
 */
using System.Collections.Concurrent;
using System.Runtime.Caching;

namespace Ms.Caching
{
    /// <summary>
    /// One region's cache over its own MemoryCache. Every removal and expiry is reported through
    /// OnRemovedCallback with the key and the reason the MemoryCache gives.
    /// </summary>
    internal sealed class RuntimeMemoryCache : CacheBase
    {
        private readonly MemoryCache _cache;

        /// <summary>
        /// Keys whose entry KeyExpire is putting back with a new expiry; the old entry's removal is
        /// not reported for them.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> _renewing = new ConcurrentDictionary<string, byte>();

        public RuntimeMemoryCache(string name) => _cache = new MemoryCache(name);

        public override object Get(string key) => _cache.Get(key);

        /// <summary>
        /// A miss and a stored value of another type both give default(T), so for int a stored 0
        /// and a missing key look the same.
        /// </summary>
        public override T Get<T>(string key) => _cache.Get(key) is T value ? value : default;

        /// <summary>
        /// The policy sets no expiry, so the entry stays until it is removed, cleared or evicted.
        /// </summary>
        public override void Set(string key, object value) => _cache.Set(key, value, CreatePolicy());

        public override void Set(string key, object value, DateTime absoluteExpiration)
        {
            var policy = CreatePolicy();
            policy.AbsoluteExpiration = absoluteExpiration;
            _cache.Set(key, value, policy);
        }

        public override void Set(string key, object value, TimeSpan slidingExpiration)
        {
            var policy = CreatePolicy();
            policy.SlidingExpiration = slidingExpiration;
            _cache.Set(key, value, policy);
        }

        public override void Remove(string key) => _cache.Remove(key);

        public override void Remove(string[] keys)
        {
            foreach (var key in keys)
            {
                _cache.Remove(key);
            }
        }

        public override void RemoveByPrefix(string prefix)
        {
            // The match is ordinal and case-sensitive: "user:" removes "user:1" but neither
            // "users" nor "User:1".
            Remove(GetAllKey().Where(key => key.StartsWith(prefix, StringComparison.Ordinal)).ToArray());
        }

        public override void Clear() => Remove(GetAllKey());

        public override void KeyExpire(string key, DateTime absoluteExpiration)
        {
            Renew(key, value => Set(key, value, absoluteExpiration));
        }

        public override void KeyExpire(string key, TimeSpan slidingExpiration)
        {
            Renew(key, value => Set(key, value, slidingExpiration));
        }

        public override bool ContainsKey(string key) => _cache.Contains(key);

        public override string[] GetAllKey() => _cache.Select(item => item.Key).ToArray();

        public override void Dispose() => _cache.Dispose();

        /// <summary>
        /// A key that is absent is left absent.
        /// </summary>
        private void Renew(string key, Action<object> set)
        {
            // Null means absent, since MemoryCache cannot hold null; the value is read once and
            // re-set unchanged.
            var value = _cache.Get(key);
            if (value == null)
            {
                return;
            }
            // The key is marked before set runs, so the Removed callback raised by replacing the
            // old entry finds it and stays quiet.
            _renewing[key] = 0;
            try
            {
                set(value);
            }
            finally
            {
                // Unmarked in finally, so a throwing set cannot leave the key's later real
                // removals silenced.
                _renewing.TryRemove(key, out _);
            }
        }

        private CacheItemPolicy CreatePolicy()
        {
            return new CacheItemPolicy
            {
                RemovedCallback = args =>
                {
                    // Only Removed is filtered; expiry or eviction of an entry under renewal still
                    // reports.
                    if (args.RemovedReason == CacheEntryRemovedReason.Removed && _renewing.ContainsKey(args.CacheItem.Key))
                    {
                        return;
                    }
                    // EntryRemovedReason lists the MemoryCache reasons in the same order.
                    OnRemovedCallback(new EntryRemovedEventArgs((EntryRemovedReason)args.RemovedReason, args.CacheItem.Key));
                }
            };
        }
    }
}
