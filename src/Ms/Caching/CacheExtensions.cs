/*
 * Read-through helpers on ICache: each looks the key up, and on a miss runs the supplied factory
 * and stores its result under the given expiry before returning it. A null cache yields null or
 * default without running the factory.
 */
using System;

namespace Ms.Caching
{
    public static class CacheExtensions
    {
        public static object Get(this ICache cache, string key, Func<object> func, DateTime absoluteExpiration)
        {
            if (cache == null)
            {
                return null;
            }
            // A hit is any non-null stored value; a null result from the factory is never stored,
            // so a factory that returns null runs again on every call.
            object value = cache.Get(key);
            if (value != null)
            {
                return value;
            }
            value = func.Invoke();
            if (value != null)
            {
                cache.Set(key, value, absoluteExpiration);
            }
            return value;
        }

        /// <summary>
        /// Differs from the overload above only in storing with a sliding expiry.
        /// </summary>
        public static object Get(this ICache cache, string key, Func<object> func,
            TimeSpan slidingExpiration)
        {
            if (cache == null)
            {
                return null;
            }
            object value = cache.Get(key);
            if (value != null)
            {
                return value;
            }
            value = func.Invoke();
            if (value != null)
            {
                cache.Set(key, value, slidingExpiration);
            }
            return value;
        }

        /// <summary>
        /// Same read-through rule as the object overload. For a value type T, default is never
        /// null, so the key's presence decides: a stored default still counts as a hit.
        /// </summary>
        public static T Get<T>(this ICache cache, string key, Func<T> func,
            DateTime absoluteExpiration)
        {
            if (cache == null)
            {
                return default;
            }
            T value = cache.Get<T>(key);
            if (value != null && cache.ContainsKey(key))
            {
                return value;
            }
            // For a value type nothing is null here, so a factory result of 0 is stored and later
            // served as a hit.
            value = func.Invoke();
            if (value != null)
            {
                cache.Set(key, value, absoluteExpiration);
            }
            return value;
        }

        /// <summary>
        /// Same as the absolute-expiry overload above, except that the entry is stored with a
        /// sliding expiry.
        /// </summary>
        public static T Get<T>(this ICache cache, string key, Func<T> func,
            TimeSpan slidingExpiration)
        {
            if (cache == null)
            {
                return default;
            }
            T value = cache.Get<T>(key);
            if (value != null && cache.ContainsKey(key))
            {
                return value;
            }
            value = func.Invoke();
            if (value != null)
            {
                cache.Set(key, value, slidingExpiration);
            }
            return value;
        }
    }
}
