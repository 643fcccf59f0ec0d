/*
 * Composite cache that presents an ordered list of level caches as one ICache. Reads try each
 * level in order and stop at the first non-null value; writes, removals and expiry changes go to
 * every level, and key queries combine the levels. With an empty list, reads give null or default,
 * writes do nothing and ContainsKey is false.
 */
using Ms.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ms.Caching
{
    internal sealed class InternalCacher : ICache
    {
        private static readonly ILog Log = LogManager.LogFactory.GetLog("Caching");

        private readonly ICollection<ICache> _caches;

        private EntryRemovedEventHandler _removedCallback;

        public InternalCacher(ICollection<ICache> caches)
        {
            _caches = caches;
            // An empty list is allowed; it is only logged, and every operation then falls straight
            // through its loop.
            if (_caches.Count == 0)
            {
                Log.Warn("缓存功能尚未初始化，未找到可用的 ICacheProvider 实现。");
            }
        }

        public EntryRemovedEventHandler RemovedCallback
        {
            get => _removedCallback;
            // Pushed down to every level, so removals in any level reach the same handler.
            set
            {
                _removedCallback = value;
                foreach (var item in _caches)
                {
                    item.RemovedCallback = value;
                }
            }
        }

        public object Get(string key)
        {
            object value = null;
            foreach (var item in _caches)
            {
                // A level that holds the key with a null value is passed over; a hit in a later
                // level is not copied back into earlier levels.
                if (item.ContainsKey(key))
                {
                    value = item.Get(key);
                    if (value != null)
                    {
                        break;
                    }
                }
            }
            return value;
        }

        public T Get<T>(string key)
        {
            object value = null;
            foreach (var item in _caches)
            {
                if (item.ContainsKey(key))
                {
                    // For a value type the boxed result is never null, so the first level that
                    // holds the key wins, even when it holds a default value.
                    value = item.Get<T>(key);
                    if (value != null)
                    {
                        break;
                    }
                }
            }
            if (value == null)
            {
                return default;
            }
            // Unboxes or casts back to T, e.g. a stored int 3 returns 3.
            return (T)value;
        }

        public void Set(string key, object value)
        {
            // Writes every level in order, so a value set here is found at the first level on the
            // next read.
            foreach (var item in _caches)
            {
                item.Set(key, value);
            }
        }

        public void Set(string key, object value, DateTime absoluteExpiration)
        {
            foreach (var item in _caches)
            {
                item.Set(key, value, absoluteExpiration);
            }
        }

        public void Set(string key, object value, TimeSpan slidingExpiration)
        {
            foreach (var item in _caches)
            {
                item.Set(key, value, slidingExpiration);
            }
        }

        public void Remove(string key)
        {
            foreach (var item in _caches)
            {
                item.Remove(key);
            }
        }

        public void Remove(string[] keys)
        {
            foreach (var item in _caches)
            {
                item.Remove(keys);
            }
        }

        public void RemoveByPrefix(string prefix)
        {
            foreach (var item in _caches)
            {
                item.RemoveByPrefix(prefix);
            }
        }

        public void Clear()
        {
            foreach (var item in _caches)
            {
                item.Clear();
            }
        }

        public void KeyExpire(string key, DateTime absoluteExpiration)
        {
            foreach (var item in _caches)
            {
                item.KeyExpire(key, absoluteExpiration);
            }
        }

        public void KeyExpire(string key, TimeSpan slidingExpiration)
        {
            foreach (var item in _caches)
            {
                item.KeyExpire(key, slidingExpiration);
            }
        }

        /// <summary>
        /// True when any level holds the key, even if its value there is null.
        /// </summary>
        public bool ContainsKey(string key)
        {
            foreach (var item in _caches)
            {
                if (item.ContainsKey(key))
                {
                    return true;
                }
            }
            return false;
        }

        public string[] GetAllKey()
        {
            var keys = new List<string>();
            foreach (var item in _caches)
            {
                keys.AddRange(item.GetAllKey());
            }
            // A key held by both levels appears once.
            return keys.Distinct().ToArray();
        }

        public void Dispose()
        {
            foreach (var item in _caches)
            {
                // Disposes each level cache this instance was built with.
                item.Dispose();
            }
        }
    }
}
