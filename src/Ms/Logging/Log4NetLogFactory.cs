/*
 * Builds and caches log4net-backed loggers for one named repository. The constructor creates the
 * repository, configures it from log4net.config in the application's base directory, and seeds the
 * cache with a default logger under the factory's own name. GetLog then hands out one shared
 * logger per name and falls back to that default for empty input. Lookups by type reduce to
 * lookups by name, so every path meets in the same cache.
 */
using System.Collections.Concurrent;

using log4net;

using Ms.Extensions;

namespace Ms.Logging {
    /// <summary>
    /// Log4Net 日志工厂类
    /// </summary>
    public class Log4NetLogFactory : ILogFactory {
        private log4net.Repository.ILoggerRepository _loggerRepository;
        private readonly ConcurrentDictionary<string, ILog> _logs;

        /// <summary>
        /// The default instance of <see cref="ILog"/>.
        /// </summary>
        public ILog Log { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Log4NetLogFactory"/> class.
        /// </summary>
        /// <param name="name">Log name</param>
        /// <exception cref="ArgumentNullException">Thrown if name is null or empty</exception>
        public Log4NetLogFactory(string name) {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }

            _loggerRepository = log4net.LogManager.CreateRepository(name);

            // The file is resolved against the application's base directory, not the working
            // directory, so starting the process from another folder reads the same file.
            var configFile = Path.Combine(AppContext.BaseDirectory, "log4net.config");
            log4net.Config.XmlConfigurator.Configure(_loggerRepository, new FileInfo(configFile));

            Log = new Log4NetLog(_loggerRepository, name);
            _logs = new ConcurrentDictionary<string, ILog>();
            // Seeding the cache under name makes GetLog(name) return Log itself rather than a
            // second wrapper.
            _logs.TryAdd(name, Log);
        }

        /// <summary>
        /// Get a <see cref="ILog"/> instance.
        /// </summary>
        /// <param name="name">Logger name</param>
        /// <returns>An <see cref="ILog"/> instance</returns>
        public ILog GetLog(string name) {
            if (string.IsNullOrEmpty(name)) {
                return Log;
            }

            return _logs.GetOrAddForSafe(name, key => {
                return new Log4NetLog(_loggerRepository, name);
            });
        }

        /// <summary>
        /// Get a <see cref="ILog"/> instance.
        /// </summary>
        /// <param name="type">Logger type</param>
        /// <returns>An <see cref="ILog"/> instance</returns>
        public ILog GetLog(Type type) {
            if (type == null) {
                return Log;
            }

            // Only the simple name is used, so types named Worker in two namespaces share one
            // logger.
            var name = type.Name;
            return GetLog(name);
        }

        /// <summary>
        /// Get a <see cref="ILog"/> instance.
        /// </summary>
        /// <typeparam name="T">Logger type</typeparam>
        /// <returns>An <see cref="ILog"/> instance</returns>
        public ILog GetLog<T>() => GetLog(typeof(T));
    }
}
