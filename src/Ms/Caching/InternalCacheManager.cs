/*
 * Instance wrapper over the static CacheManager, so callers going through ICacheManager get the
 * same shared cachers and providers.
 */
using System;

namespace Ms.Caching
{
    internal class InternalCacheManager : ICacheManager
    {
        public ICache GetCacher(string region, int db = 0)
        {
            return CacheManager.GetCacher(region, db);
        }

        public ICache GetCacher(Type type, int db = 0)
        {
            return CacheManager.GetCacher(type, db);
        }

        public ICache GetCacher<T>(int db = 0)
        {
            return CacheManager.GetCacher<T>(db);
        }
    }
}
