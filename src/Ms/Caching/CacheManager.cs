/*
 * Static registry that builds and keeps one ICache per region and database. Providers fill a
 * two-slot array, the first slot preset to the runtime memory provider; GetCacher turns the
 * non-null slots into level caches and wraps them in an InternalCacher, which is then reused for
 * that region and database.
 */
using Ms.Extensions;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Ms.Caching
{
    /// <summary>
    /// 缓存管理器
    /// </summary>
    public static class CacheManager
    {
        private static readonly ConcurrentDictionary<string, ICache> Cachers = new ConcurrentDictionary<string, ICache>();

        /// <summary>
        /// Slot 0 is the first level and slot 1 the second; this order is the order in which
        /// lookups try the levels.
        /// </summary>
        internal static readonly ICacheProvider[] Providers = new ICacheProvider[2];

        static CacheManager()
        {
            Providers[0] = new RuntimeMemoryCacheProvider();
        }

        /// <summary>
        /// 设置缓存提供者，根据层级指定具体的提供者实例，
        /// 首个设置的实例作为【一级缓存】，第二个设置的作为【二级缓存】
        /// </summary>
        /// <param name="provider">缓存提供者</param>
        /// <param name="level">缓存级别</param>
        public static void SetProvider(ICacheProvider provider, CacheLevel level)
        {
            provider.CheckNotNull(nameof(provider));
            // Any level other than First or Second is ignored.
            switch (level)
            {
                case CacheLevel.First:
                    Providers[0] = provider;
                    break;

                case CacheLevel.Second:
                    Providers[1] = provider;
                    break;
            }
        }

        /// <summary>
        /// 移除某一级别的缓存提供者
        /// </summary>
        /// <param name="level">缓存级别</param>
        public static void RemoveProvider(CacheLevel level)
        {
            switch (level)
            {
                case CacheLevel.First:
                    Providers[0] = null;
                    break;

                case CacheLevel.Second:
                    Providers[1] = null;
                    break;
            }
        }

        /// <summary>
        /// 获取缓存操作者
        /// </summary>
        /// <param name="region">区域</param>
        /// <param name="db">Redis缓存数据库</param>
        /// <returns></returns>
        public static ICache GetCacher(string region, int db = 0)
        {
            region.CheckNotNullOrEmpty(nameof(region));
            // E.g. region "User" with db 2 gives "db2@User".
            var key = $"db{db}@{region}";
            //获取区域对应的缓存实例
            var caches = Providers.Where(m => m != null).Select(m => m.GetCache(region, db)).ToList();
            // The level caches are built on every call, but only the first call for a key stores
            // an InternalCacher, so a provider set or removed later does not reach regions already
            // fetched.
            return Cachers.GetOrAddForSafe(key, k => new InternalCacher(caches));
        }

        public static ICache GetCacher(Type type, int db = 0)
        {
            // The type's full name is the region, e.g. a class Ms.Foo uses the region "Ms.Foo".
            return GetCacher(type.FullName, db);
        }

        public static ICache GetCacher<T>(int db = 0)
        {
            return GetCacher(typeof(T), db);
        }
    }
}
