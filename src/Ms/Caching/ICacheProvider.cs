/*
 * Source of the cache for one region and db number.
 */
namespace Ms.Caching;
//
// Summary:
//     缓存提供者
public interface ICacheProvider
{
    ICache GetCache(string region, int db);
}
