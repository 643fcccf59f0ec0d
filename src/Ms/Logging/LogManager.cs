/*
 * Keeps one process-wide active factory, with a console factory in use until SetLogFactory is
 * called. Log reads through the current factory each time, so a later SetLogFactory also redirects
 * existing callers.
 */
namespace Ms.Logging {
    /// <summary>
    /// Static class for log management
    /// </summary>
    public static class LogManager {
        private static readonly ILogFactory DefaultLogFactory = new ConsoleLogFactory();

        private static ILogFactory? _logFactory;

        /// <summary>
        /// Sets the active log factory
        /// </summary>
        public static void SetLogFactory(ILogFactory logFactory) {
            _logFactory = logFactory;
        }

        /// <summary>
        /// Gets the active log factory
        /// </summary>
        public static ILogFactory LogFactory
            => (_logFactory ?? DefaultLogFactory);

        /// <summary>
        /// Gets the default logger
        /// </summary>
        public static ILog Log
            => LogFactory.Log;
    }
}
