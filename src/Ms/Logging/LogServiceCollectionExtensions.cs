/*
 * Registers the log manager as a container singleton and returns a builder over the same
 * collection for chaining further log registrations.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Logging {
    public static class LogServiceCollectionExtensions {
        /// <summary>
        /// 注册日志管理器<see cref="ILogManager"/>，它读取<see cref="LogManager"/>当前的日志工厂
        /// </summary>
        public static ILogBuilder AddLog(this IServiceCollection services) {
            services.AddSingleton<ILogManager, InternalLogManager>();
            return new LogBuilder(services);
        }
    }
}
