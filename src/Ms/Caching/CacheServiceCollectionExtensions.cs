/*
 * Registers the cache manager as a container singleton and returns a builder over the same
 * collection, so further cache registrations can chain.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Caching
{
    public static class CacheServiceCollectionExtensions
    {
        /// <summary>
        /// 注册缓存管理器<see cref="ICacheManager"/>，它与<see cref="CacheManager"/>共用缓存
        /// </summary>
        public static ICacheBuilder AddCache(this IServiceCollection services)
        {
            services.AddSingleton<ICacheManager, InternalCacheManager>();
            return new CacheBuilder(services);
        }
    }
}
