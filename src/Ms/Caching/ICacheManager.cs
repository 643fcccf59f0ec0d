/*
 * Hands out a region's cache, named by string or type, per db.
 */
namespace Ms.Caching;
//
// Summary:
//     缓存管理接口
public interface ICacheManager
{
    ICache GetCacher(string region, int db = 0);
    ICache GetCacher(Type type, int db = 0);
    ICache GetCacher<T>(int db = 0);
}
