namespace Ms.Logging {
    /// <summary>
    /// Log Manager
    /// </summary>
    internal class InternalLogManager : ILogManager {
        /// <summary>
        /// Get <see cref="ILogFactory"/> instance.
        /// </summary>
        public ILogFactory LogFactory => LogManager.LogFactory;

        /// <summary>
        /// Get <see cref="ILog"/> instance.
        /// </summary>
        public ILog Log => LogManager.Log;
    }
}
