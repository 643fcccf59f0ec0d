/*
 * Abstract base for cache stores. Each subclass supplies storage, expiry, lookup and removal,
 * while the base holds the RemovedCallback handler and gives subclasses one protected way to raise
 * it.
 */
using System;

namespace Ms.Caching
{
    public abstract class CacheBase : ICache
    {
        public abstract object Get(string key);

        public abstract T Get<T>(string key);

        public abstract void Set(string key, object value);

        public abstract void Set(string key, object value, DateTime absoluteExpiration);

        public abstract void Set(string key, object value, TimeSpan slidingExpiration);

        public abstract void Remove(string key);

        public abstract void Remove(string[] keys);

        public abstract void RemoveByPrefix(string prefix);

        public abstract void Clear();

        public abstract void KeyExpire(string key, DateTime absoluteExpiration);

        public abstract void KeyExpire(string key, TimeSpan slidingExpiration);

        public abstract bool ContainsKey(string key);

        public abstract string[] GetAllKey();

        /// <summary>
        /// 触发移除事件
        /// </summary>
        /// <param name="e"></param>
        protected void OnRemovedCallback(EntryRemovedEventArgs e)
        {
            // Subclasses call this when an entry leaves the store; the cache itself is passed as
            // the sender, and when no handler is set nothing happens.
            RemovedCallback?.Invoke(this, e);
        }

        /// <summary>
        /// 移除通知回调
        /// </summary>
        public EntryRemovedEventHandler RemovedCallback { get; set; }

        /// <summary>
        /// Left abstract, so each store decides what it releases.
        /// </summary>
        public abstract void Dispose();
    }
}
