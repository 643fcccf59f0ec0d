/*
 * Carries the IServiceCollection it was built with and exposes it unchanged through ICacheBuilder.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Caching
{
    internal class CacheBuilder : ICacheBuilder
    {
        public IServiceCollection Services { get; }

        public CacheBuilder(IServiceCollection services) => Services = services;
    }
}
