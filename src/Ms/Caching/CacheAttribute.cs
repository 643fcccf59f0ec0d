using System;

namespace Ms.Caching
{
    /// <summary>
    /// 缓存拦截器
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class CacheAttribute : Attribute
    {
        /// <summary>
        /// 缓存空间
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// Redis缓存数据库
        /// </summary>
        public int Db { get; set; }

        /// <summary>
        /// 缓存KEY
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 缓存失效的时间（秒）
        /// </summary>
        public int Seconds { get; set; }

        /// <summary>
        /// 是否清除缓存
        /// </summary>
        public bool IsClear { get; set; }

        /// <summary>
        /// 是否只按前缀清除缓存
        /// </summary>
        public bool ClearByPrefix { get; set; }

        /// <summary>
        /// 缓存拦截器
        /// </summary>
        public CacheAttribute(string region)
        {
            // An empty region is rejected along with null, because the region is part of the cache
            // key.
            if (string.IsNullOrEmpty(region))
            {
                throw new ArgumentNullException(nameof(region));
            }
            Region = region;
        }
    }
}
