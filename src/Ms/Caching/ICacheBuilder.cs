/*
 * Carries the service collection on which AddCache registered the manager.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Caching;
//
// Summary:
//     缓存构建器接口
public interface ICacheBuilder
{
    IServiceCollection Services { get; }
}
