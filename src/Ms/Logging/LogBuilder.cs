/*
 * Holds the service collection handed to logging registration, so code working through ILogBuilder
 * adds its services to the same collection the caller supplied.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ms.Logging {
    /// <summary>
    /// 日志构建器
    /// </summary>
    internal class LogBuilder : ILogBuilder {
        /// <summary>
        /// 服务集合
        /// </summary>
        public IServiceCollection Services { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogBuilder"/> class.
        /// </summary>
        /// <param name="services">The service collection.</param>
        public LogBuilder(IServiceCollection services) {
            Services = services;
        }
    }
}
