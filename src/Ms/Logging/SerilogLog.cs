/*
 * Adapts a Serilog logger to the same ILog interface the log4net backend implements, so code
 * written against ILog can switch backends without change. Each method forwards straight to the
 * Serilog call for the matching level, Debug, Error, Fatal, Information or Warning, without
 * reading IsXxxEnabled first; level filtering is left to Serilog's own checks inside those calls.
 * Plain messages are turned into strings before being passed. The *Format methods hand their
 * format string to Serilog as a message template, so placeholders become structured properties as
 * well as text. The only state is the wrapped logger.
 */
using System.Runtime.CompilerServices;
using Serilog;

namespace Ms.Logging {
    /// <summary>
    /// Serilog 日志类
    /// </summary>
    public class SerilogLog : ILog {
        /// <summary>
        /// Assigned only in the constructor; minimum level, enrichers and sinks all come from
        /// however this logger was built.
        /// </summary>
        private readonly Serilog.ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerilogLog"/> class.
        /// </summary>
        /// <param name="logger">Serilog logger</param>
        public SerilogLog(Serilog.ILogger logger) {
            // Stored without a null check, so a null logger surfaces as a NullReferenceException
            // on the first level check or write.
            _logger = logger;
        }

        /// <summary>
        /// Indicates if debug level is enabled
        /// </summary>
        public bool IsDebugEnabled => _logger.IsEnabled(Serilog.Events.LogEventLevel.Debug);

        /// <summary>
        /// Indicates if an error level is enabled
        /// </summary>
        public bool IsErrorEnabled => _logger.IsEnabled(Serilog.Events.LogEventLevel.Error);

        /// <summary>
        /// Indicates if a fatal level is enabled
        /// </summary>
        public bool IsFatalEnabled => _logger.IsEnabled(Serilog.Events.LogEventLevel.Fatal);

        /// <summary>
        /// Indicates if an information level is enabled
        /// </summary>
        public bool IsInfoEnabled => _logger.IsEnabled(Serilog.Events.LogEventLevel.Information);

        /// <summary>
        /// Indicates if a warning level is enabled
        /// </summary>
        public bool IsWarnEnabled => _logger.IsEnabled(Serilog.Events.LogEventLevel.Warning);

        /// <summary>
        /// Logs message if debug level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Debug(object? message) {
            // The message becomes a string here, before Serilog applies its level check, and that
            // string is passed as the template.
            _logger.Debug(message?.ToString());
        }

        /// <summary>
        /// Logs message if debug level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Debug(object? message, Exception exception) {
            // Serilog takes the exception first and attaches it to the event's Exception rather
            // than rendering it into the text; swapping the arguments would bind it as a template
            // value instead.
            _logger.Debug(exception, message?.ToString());
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void DebugFormat(string format, object? arg0) {
            // format is used as a Serilog message template: "Cache miss {0}" takes its {0} from
            // arg0, and the value is also kept as a property named 0.
            _logger.Debug(format, arg0);
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void DebugFormat(string format, params object?[] args) {
            // args goes in as Serilog's params array, so its elements bind to placeholders in
            // order: {0} takes args[0], {1} takes args[1].
            _logger.Debug(format, args);
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void DebugFormat(IFormatProvider provider, string format, params object?[] args) {
            _logger.Debug(format, args);
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void DebugFormat(string format, object? arg0, object? arg1) {
            // Values bind left to right: "{0} to {1}" with 1 and 5 gives the text 1 to 5 and
            // properties 0 and 1.
            _logger.Debug(format, arg0, arg1);
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void DebugFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three-value form; with more values C# picks the params overload instead.
            _logger.Debug(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs message if error level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Error(object? message) {
            // Only the string form reaches Serilog, so a message object's own ToString decides the
            // text.
            _logger.Error(message?.ToString());
        }

        /// <summary>
        /// Logs message if error level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Error(object? message, Exception exception) {
            // Same exception-first order as the other levels, with the exception kept as the
            // event's Exception.
            _logger.Error(exception, message?.ToString());
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void ErrorFormat(string format, object? arg0) {
            // Named placeholders work too: "Job {JobId} failed" with arg0 = 17 gives the event a
            // JobId property of 17, because names that are not numbers bind by their order of
            // appearance.
            _logger.Error(format, arg0);
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void ErrorFormat(string format, params object?[] args) {
            // A prebuilt object?[] passed alone sends its elements as separate values, not the
            // array as one value.
            _logger.Error(format, args);
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void ErrorFormat(IFormatProvider provider, string format, params object?[] args) {
            _logger.Error(format, args);
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void ErrorFormat(string format, object? arg0, object? arg1) {
            // Two values fill the first two placeholders in the order they appear.
            _logger.Error(format, arg0, arg1);
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void ErrorFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values fill placeholders left to right.
            _logger.Error(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs message if fatal level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Fatal(object? message) {
            // Fatal is Serilog's highest level, so this is the last call a raised minimum level
            // would drop.
            _logger.Fatal(message?.ToString());
        }

        /// <summary>
        /// Logs message if fatal level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Fatal(object? message, Exception exception) {
            // The exception is attached at Fatal level, separately from the message text.
            _logger.Fatal(exception, message?.ToString());
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void FatalFormat(string format, object? arg0) {
            // Example: "Shutdown after {0} errors" with arg0 = 3 records the value 3 under
            // property 0.
            _logger.Fatal(format, arg0);
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void FatalFormat(string format, params object?[] args) {
            // Elements of args bind to placeholders in order.
            _logger.Fatal(format, args);
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void FatalFormat(IFormatProvider provider, string format, params object?[] args) {
            _logger.Fatal(format, args);
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void FatalFormat(string format, object? arg0, object? arg1) {
            // Two values bind positionally to the template.
            _logger.Fatal(format, arg0, arg1);
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void FatalFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values bind positionally; more values go through the params overload.
            _logger.Fatal(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs message if information level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Info(object? message) {
            // Info maps to Serilog's Information level, which sits between Debug and Warning.
            _logger.Information(message?.ToString());
        }

        /// <summary>
        /// Logs message if information level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Info(object? message, Exception exception) {
            // The exception is attached at Information level, separately from the message text.
            _logger.Information(exception, message?.ToString());
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void InfoFormat(string format, object? arg0) {
            // One value fills the first placeholder and becomes a property of the event.
            _logger.Information(format, arg0);
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void InfoFormat(string format, params object?[] args) {
            // args is spread across the placeholders, not logged as one value.
            _logger.Information(format, args);
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void InfoFormat(IFormatProvider provider, string format, params object?[] args) {
            _logger.Information(format, args);
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void InfoFormat(string format, object? arg0, object? arg1) {
            // Two values fill the template left to right.
            _logger.Information(format, arg0, arg1);
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void InfoFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values fill the template left to right.
            _logger.Information(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs message if warning level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Warn(object? message) {
            // Warn maps to Serilog's Warning level.
            _logger.Warning(message?.ToString());
        }

        /// <summary>
        /// Logs message if warning level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Warn(object? message, Exception exception) {
            // The exception is attached to the Warning event rather than rendered into the
            // message.
            _logger.Warning(exception, message?.ToString());
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void WarnFormat(string format, object? arg0) {
            // One value fills the first placeholder and is also kept as a property.
            _logger.Warning(format, arg0);
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void WarnFormat(string format, params object?[] args) {
            // Elements of args bind to placeholders in order.
            _logger.Warning(format, args);
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void WarnFormat(IFormatProvider provider, string format, params object?[] args) {
            _logger.Warning(format, args);
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void WarnFormat(string format, object? arg0, object? arg1) {
            // Two values bind positionally to the template.
            _logger.Warning(format, arg0, arg1);
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void WarnFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values bind positionally; more values go through the params overload.
            _logger.Warning(format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="message">Message</param>
        public void Exception(Exception ex, string message = "")
            => _logger.Error(ex, message);
    }
}
