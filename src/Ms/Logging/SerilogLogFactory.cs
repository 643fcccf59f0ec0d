/*
 * Builds Serilog loggers and hands them out as ILog through SerilogLog wrappers. Each constructor
 * creates one primary logger from one of four sources: a built-in console plus daily-rolling file
 * setup, a caller's callback, a ready LoggerConfiguration, or a log4net XML file translated into
 * Serilog sinks. It stores that logger in Log and in the name cache, under the given name or
 * "Default". GetLog looks loggers up by name or type name and creates any missing one with the
 * built-in setup, so only the primary logger carries the configured sinks.
 */
using Serilog;
using System.Collections.Concurrent;

namespace Ms.Logging
{
    public class SerilogLogFactory : ILogFactory
    {
        /// <summary>
        /// Name-to-logger cache. ConcurrentDictionary lets GetLog be called from several threads,
        /// though under a race its factory may build a logger that is then not stored.
        /// </summary>
        private readonly ConcurrentDictionary<string, ILog> _logs;
        public ILog Log { get; }
        public SerilogLogFactory(string name)
        {
            // An empty name is rejected with ArgumentNullException, just as a null one is.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            // Built-in setup: Debug and above go to the console with a short time stamp and to
            // logs/log.log, resolved against the current directory. A new file starts each day or
            // after 1024*1024*1024 bytes (1 GiB), and the newest 31 files are kept; shared lets
            // other processes write the same file.
            var serilogLogger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                .WriteTo.File(
                    path: "logs/log.log",
                    shared: true,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    rollingInterval: RollingInterval.Day,
                    fileSizeLimitBytes: 1024 * 1024 * 1024,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 31
                )
                .CreateLogger();
            this.Log = new SerilogLog(serilogLogger);
            _logs = new ConcurrentDictionary<string, ILog>();
            // TryAdd on the fresh dictionary always succeeds, so the given name maps to Log.
            _logs.TryAdd(name, this.Log);
        }
        public SerilogLogFactory(Action<LoggerConfiguration> configureLogger)
        {
            if (configureLogger == null)
            {
                throw new ArgumentNullException(nameof(configureLogger));
            }
            var loggerConfig = new LoggerConfiguration();
            // The callback edits the configuration before CreateLogger; if it adds no sink, the
            // logger writes nowhere.
            configureLogger(loggerConfig);
            var serilogLogger = loggerConfig.CreateLogger();
            this.Log = new SerilogLog(serilogLogger);
            _logs = new ConcurrentDictionary<string, ILog>();
            // Stored under "Default", so GetLog("Default") returns this logger rather than
            // building a new one.
            _logs.TryAdd("Default", this.Log);
        }
        public SerilogLogFactory(LoggerConfiguration loggerConfiguration)
        {
            if (loggerConfiguration == null)
            {
                throw new ArgumentNullException(nameof(loggerConfiguration));
            }
            // Serilog allows CreateLogger only once per configuration, so the passed object cannot
            // build another logger afterwards.
            var serilogLogger = loggerConfiguration.CreateLogger();
            this.Log = new SerilogLog(serilogLogger);
            _logs = new ConcurrentDictionary<string, ILog>();
            _logs.TryAdd("Default", this.Log);
        }
        public SerilogLogFactory(string name, string configFile)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            // Both name and path must be non-empty; a path to a missing file is accepted and falls
            // back to the built-in setup.
            if (string.IsNullOrEmpty(configFile))
            {
                throw new ArgumentNullException(nameof(configFile));
            }
            var loggerConfig = new LoggerConfiguration();
            // Sinks and minimum level come from the log4net file; see ConfigureFromLog4NetConfig
            // for the mapping.
            ConfigureFromLog4NetConfig(loggerConfig, configFile);
            var serilogLogger = loggerConfig.CreateLogger();
            this.Log = new SerilogLog(serilogLogger);
            _logs = new ConcurrentDictionary<string, ILog>();
            _logs.TryAdd(name, this.Log);
        }
        /// <summary>
        /// Translates a subset of log4net XML into Serilog. The root level becomes the minimum
        /// level, each RollingFileAppender with a file path becomes a file sink, and a console sink
        /// is added last. A missing file, or one without a log4net element, gets the built-in setup
        /// instead and returns early, so the console is not added twice.
        /// </summary>
        private void ConfigureFromLog4NetConfig(LoggerConfiguration loggerConfig, string configFile)
        {
            // A missing file is not an error; the built-in setup is applied instead.
            if (!File.Exists(configFile))
            {
                // 如果配置文件不存在，使用默认配置
                loggerConfig.MinimumLevel.Debug()
                    .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .WriteTo.File(
                        path: "logs/log.log",
                        shared: true,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        rollingInterval: RollingInterval.Day,
                        fileSizeLimitBytes: 1024 * 1024 * 1024,
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: 31
                    );
                return;
            }
            // 读取 log4net.config 文件
            var xmlDoc = new System.Xml.XmlDocument();
            // Malformed XML makes Load throw, and the exception propagates out of the constructor.
            xmlDoc.Load(configFile);
            // 查找 log4net 根节点
            var log4netNode = xmlDoc.SelectSingleNode("//log4net");
            if (log4netNode == null)
            {
                // 如果没有 log4net 配置，使用默认配置
                loggerConfig.MinimumLevel.Debug()
                    .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .WriteTo.File(
                        path: "logs/log.log",
                        shared: true,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        rollingInterval: RollingInterval.Day,
                        fileSizeLimitBytes: 1024 * 1024 * 1024,
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: 31
                    );
                return;
            }
            // 读取根日志级别
            var rootNode = log4netNode.SelectSingleNode("root");
            if (rootNode != null)
            {
                var levelNode = rootNode.SelectSingleNode("level");
                // Without a root level element no minimum is set, and Serilog then keeps its
                // default of Information.
                if (levelNode?.Attributes?["value"] != null)
                {
                    // Maps log4net level names to Serilog's: ALL becomes Verbose, OFF becomes
                    // Fatal as the highest level available, and unknown names become Debug.
                    var level = levelNode.Attributes["value"].Value.ToUpper();
                    switch (level)
                    {
                        case "ALL":
                            loggerConfig.MinimumLevel.Verbose();
                            break;
                        case "DEBUG":
                            loggerConfig.MinimumLevel.Debug();
                            break;
                        case "INFO":
                            loggerConfig.MinimumLevel.Information();
                            break;
                        case "WARN":
                            loggerConfig.MinimumLevel.Warning();
                            break;
                        case "ERROR":
                            loggerConfig.MinimumLevel.Error();
                            break;
                        case "FATAL":
                            loggerConfig.MinimumLevel.Fatal();
                            break;
                        case "OFF":
                            loggerConfig.MinimumLevel.Fatal(); // Serilog 不支持关闭日志
                            break;
                        default:
                            loggerConfig.MinimumLevel.Debug();
                            break;
                    }
                }
            }
            // 读取 appender 配置
            var appenderNodes = log4netNode.SelectNodes("appender");
            if (appenderNodes != null)
            {
                foreach (System.Xml.XmlNode appender in appenderNodes)
                {
                    var appenderName = appender.Attributes["name"]?.Value;
                    var appenderType = appender.Attributes["type"]?.Value;
                    // 处理 RollingFileAppender
                    if (appenderType != null && appenderType.Contains("RollingFileAppender"))
                    {
                        var fileNode = appender.SelectSingleNode("file");
                        var filePath = fileNode?.Attributes?["value"]?.Value;
                        // An appender with no file value adds no sink.
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            // 读取过滤器配置
                            var filterNode = appender.SelectSingleNode("filter[@type='log4net.Filter.LevelMatchFilter']");
                            var levelToMatch = filterNode?.SelectSingleNode("levelToMatch")?.Attributes?["value"]?.Value;
                            // 读取 rolling 配置
                            var rollingStyleNode = appender.SelectSingleNode("rollingStyle");
                            var rollingStyle = rollingStyleNode?.Attributes?["value"]?.Value;
                            var maxSizeRollBackupsNode = appender.SelectSingleNode("maxSizeRollBackups");
                            // For example, "10" keeps 10 files, while "0", "abc" or a missing node
                            // gives 31.
                            var maxSizeRollBackups = maxSizeRollBackupsNode?.Attributes?["value"]?.Value;
                            // Serilog keeps at least one file, so a missing or non-positive count
                            // takes the default of 31.
                            int retainedFileCountLimit = int.TryParse(maxSizeRollBackups, out int backups) && backups > 0 ? backups : 31;
                            var maximumFileSizeNode = appender.SelectSingleNode("maximumFileSize");
                            // With no maximumFileSize node the limit defaults to "1MB", which
                            // ParseFileSize turns into 1048576 bytes.
                            var maximumFileSize = maximumFileSizeNode?.Attributes?["value"]?.Value ?? "1MB";
                            var staticLogFileNameNode = appender.SelectSingleNode("staticLogFileName");
                            var staticLogFileName = staticLogFileNameNode?.Attributes?["value"]?.Value;
                            bool.TryParse(staticLogFileName, out var isStaticLogFileName);
                            var datePatternNode = appender.SelectSingleNode("datePattern");
                            var datePattern = datePatternNode?.Attributes?["value"]?.Value;
                            // 配置文件 sink
                            switch (levelToMatch?.ToUpper())
                            {
                                case "DEBUG":
                                    // Every branch builds the same sink except for the level. None
                                    // rolls by time, each flushes to disk every second, and a new
                                    // file starts at the size limit only when rollingStyle is
                                    // "Size" in any case; otherwise Serilog stops writing to that
                                    // file once it reaches the limit.
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Debug,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                                case "INFO":
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                                case "WARN":
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Warning,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                                case "ERROR":
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Error,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                                case "FATAL":
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Fatal,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                                default:
                                    // 如果没有过滤器，记录所有级别的日志
                                    loggerConfig.WriteTo.File(
                                        path: filePath,
                                        shared: true,
                                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                                        fileSizeLimitBytes: ParseFileSize(maximumFileSize),
                                        retainedFileCountLimit: retainedFileCountLimit,
                                        flushToDiskInterval: TimeSpan.FromSeconds(1),
                                        rollingInterval: RollingInterval.Infinite,
                                        rollOnFileSizeLimit: rollingStyle?.ToUpper() == "SIZE"
                                    );
                                    break;
                            }
                        }
                    }
                }
            }
            // 添加控制台输出作为默认
            loggerConfig.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}");
        }
        /// <summary>
        /// Converts a log4net size such as "512KB", "10MB" or "2GB" into bytes using powers of
        /// 1024, so 512KB gives 524288 and 10MB gives 10485760. A bare number is taken as bytes,
        /// and text that long.Parse can't read, such as "1.5MB", throws FormatException.
        /// </summary>
        private long ParseFileSize(string sizeString)
        {
            // Empty text, e.g. from an empty value attribute, counts as 1MB.
            if (string.IsNullOrEmpty(sizeString))
                return 1024 * 1024; // 默认 1MB
            // Trimming and upper-casing let " 10mb" parse like "10MB".
            sizeString = sizeString.Trim().ToUpper();
            if (sizeString.EndsWith("KB"))
                return long.Parse(sizeString.Substring(0, sizeString.Length - 2)) * 1024;
            else if (sizeString.EndsWith("MB"))
                return long.Parse(sizeString.Substring(0, sizeString.Length - 2)) * 1024 * 1024;
            else if (sizeString.EndsWith("GB"))
                return long.Parse(sizeString.Substring(0, sizeString.Length - 2)) * 1024 * 1024 * 1024;
            return long.Parse(sizeString);
        }
        /// <summary>
        /// Returns the primary logger for a null or empty name. Any other name is a cache key, and
        /// a name not yet cached gets a new logger with the built-in setup, not the sinks this
        /// factory was built with.
        /// </summary>
        public ILog GetLog(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Log;
            }
            return _logs.GetOrAdd(name, key =>
            {
                var serilogLogger = new LoggerConfiguration()
                    .MinimumLevel.Debug()
                    .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .WriteTo.File(
                        path: "logs/log.log",
                        shared: true,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                        rollingInterval: RollingInterval.Day,
                        fileSizeLimitBytes: 1024 * 1024 * 1024,
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: 31
                    )
                    .CreateLogger();
                return new SerilogLog(serilogLogger);
            });
        }
        /// <summary>
        /// Uses the short type name without namespace, so same-named types in different namespaces
        /// share one logger.
        /// </summary>
        public ILog GetLog(Type type)
        {
            if (type == null)
            {
                return Log;
            }
            var name = type.Name;
            return GetLog(name);
        }
        public ILog GetLog<T>()
        {
            // Same as GetLog(typeof(T)); the logger is cached under T's short name.
            return GetLog(typeof(T));
        }
    }
}
