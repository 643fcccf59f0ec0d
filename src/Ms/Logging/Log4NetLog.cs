/*
 * Adapts a log4net logger to the shared ILog interface, so callers can log at five levels without
 * touching log4net types. The constructor resolves one named logger inside a given repository and
 * keeps it for the instance's life. Every level method first reads the matching IsXxxEnabled
 * property and only then forwards the same arguments to the log4net call of the same shape. A
 * disabled level therefore costs one property read and no formatting work. Instances are made by
 * the log4net factory, which caches them by name, so one Log4NetLog normally serves every caller
 * that asks for that name.
 */
using log4net;

namespace Ms.Logging {
    /// <summary>
    /// Log4Net 日志接口类
    /// </summary>
    internal class Log4NetLog : ILog {
        /// <summary>
        /// Resolved once in the constructor and never reassigned; every level check and write goes
        /// through it, so thresholds and appenders come from the repository's configuration rather
        /// than from this class.
        /// </summary>
        private readonly log4net.ILog _log;

        /// <summary>
        /// Initializes a new instance of the <see cref="Log4NetLog"/> class.
        /// </summary>
        /// <param name="loggerRepository">Logger repository</param>
        /// <param name="name">Log name</param>
        /// <exception cref="ArgumentNullException">Thrown if name is null or empty</exception>
        public Log4NetLog(log4net.Repository.ILoggerRepository loggerRepository, string name) {
            // Null and empty names are rejected alike, so a logger with no name never reaches
            // log4net.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }

            // The logger is looked up by the repository's name, not the repository object, so
            // loggerRepository must be non-null and already registered under that name; log4net
            // returns the same logger for the same repository and name pair.
            _log = log4net.LogManager.GetLogger(loggerRepository.Name, name);
        }

        /// <summary>
        /// Indicates if debug level is enabled
        /// </summary>
        public bool IsDebugEnabled => _log?.IsDebugEnabled ?? false;

        /// <summary>
        /// Indicates if an error level is enabled
        /// </summary>
        public bool IsErrorEnabled => _log?.IsErrorEnabled ?? false;

        /// <summary>
        /// Indicates if a fatal level is enabled
        /// </summary>
        public bool IsFatalEnabled => _log?.IsFatalEnabled ?? false;

        /// <summary>
        /// Indicates if an information level is enabled
        /// </summary>
        public bool IsInfoEnabled => _log?.IsInfoEnabled ?? false;

        /// <summary>
        /// Indicates if a warning level is enabled
        /// </summary>
        public bool IsWarnEnabled => _log?.IsWarnEnabled ?? false;

        /// <summary>
        /// Logs message if debug level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Debug(object? message) {
            // The level is checked here before anything is forwarded, so with Debug off no log4net
            // call is made at all.
            if (IsDebugEnabled) {
                // The message stays an object; log4net renders it, so a custom ToString is only
                // invoked once the level has passed.
                _log?.Debug(message);
            }
        }

        /// <summary>
        /// Logs message if debug level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Debug(object? message, Exception exception) {
            // Same gate as the single-message overload; the exception only travels onward when
            // Debug is on.
            if (IsDebugEnabled) {
                // log4net receives the exception as a separate argument, so appenders can render
                // its type and stack trace apart from the message text.
                _log?.Debug(message, exception);
            }
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void DebugFormat(string format, object? arg0) {
            // Checking the level first means that with Debug off the format string is never parsed
            // and arg0 is never converted to text.
            if (IsDebugEnabled) {
                // Example: format "Order {0} failed" with arg0 = 42 writes Order 42 failed,
                // following composite-format placeholder rules.
                _log?.DebugFormat(format, arg0);
            }
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void DebugFormat(string format, params object?[] args) {
            // C# binds here when the caller supplies four or more values, or passes one object?[]
            // directly, which is taken as the whole args array rather than as a single value.
            if (IsDebugEnabled) {
                // The array is forwarded as is, so {0} takes args[0]; format "{0}:{1}" with args
                // "a" and 7 yields a:7.
                _log?.DebugFormat(format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void DebugFormat(IFormatProvider provider, string format, params object?[] args) {
            // Same Debug gate; the provider only matters once formatting actually runs.
            if (IsDebugEnabled) {
                // The provider decides culture-sensitive rendering: with a culture whose decimal
                // separator is a comma, 1.5 in {0} renders as 1,5.
                _log?.DebugFormat(provider, format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void DebugFormat(string format, object? arg0, object? arg1) {
            // Exactly two values bind to this fixed overload instead of the params one, because a
            // normal-form match beats an expanded params match, so no array is allocated.
            if (IsDebugEnabled) {
                // Example: "{0} of {1}" with 3 and 10 yields 3 of 10.
                _log?.DebugFormat(format, arg0, arg1);
            }
        }

        /// <summary>
        /// Logs formatted message if debug level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void DebugFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three-value counterpart; a fourth value makes C# fall through to the params
            // overload.
            if (IsDebugEnabled) {
                // arg0 to arg2 fill {0} to {2} in order.
                _log?.DebugFormat(format, arg0, arg1, arg2);
            }
        }

        /// <summary>
        /// Logs message if error level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Error(object? message) {
            // Each level reads only its own property, so turning Debug or Info off never
            // suppresses calls routed here.
            if (IsErrorEnabled) {
                // A null message is forwarded unchanged; how it is shown is up to log4net.
                _log?.Error(message);
            }
        }

        /// <summary>
        /// Logs message if error level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Error(object? message, Exception exception) {
            // The exception is dropped together with the message when Error is off; nothing is
            // buffered for later.
            if (IsErrorEnabled) {
                // Keeping the exception separate from the message lets layouts print its stack
                // trace on its own lines.
                _log?.Error(message, exception);
            }
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void ErrorFormat(string format, object? arg0) {
            // Error gate before formatting, so the single argument is not converted unless the
            // line will be written.
            if (IsErrorEnabled) {
                // Example: "Retry {0} exhausted" with arg0 = 5 writes Retry 5 exhausted.
                _log?.ErrorFormat(format, arg0);
            }
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void ErrorFormat(string format, params object?[] args) {
            // An object?[] passed alone lands here and is spread across the placeholders, not
            // printed as one array value.
            if (IsErrorEnabled) {
                // Elements map by index, so args[1] fills {1}.
                _log?.ErrorFormat(format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void ErrorFormat(IFormatProvider provider, string format, params object?[] args) {
            // Same Error gate as the other formatted overloads.
            if (IsErrorEnabled) {
                // Numbers and dates in args are rendered through the given provider rather than
                // whatever culture log4net would otherwise use.
                _log?.ErrorFormat(provider, format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void ErrorFormat(string format, object? arg0, object? arg1) {
            // Fixed two-value form, chosen by C# over the params overload when exactly two values
            // are passed.
            if (IsErrorEnabled) {
                _log?.ErrorFormat(format, arg0, arg1);
            }
        }

        /// <summary>
        /// Logs formatted message if error level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void ErrorFormat(string format, object? arg0, object? arg1, object? arg2) {
            // With four or more values the params overload is chosen instead.
            if (IsErrorEnabled) {
                _log?.ErrorFormat(format, arg0, arg1, arg2);
            }
        }

        /// <summary>
        /// Logs message if fatal level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Fatal(object? message) {
            // Exception(ex, message) routes through Fatal(message, ex), so this level's setting
            // also governs that method.
            if (IsFatalEnabled) {
                // Forwarded only when Fatal is on; since Fatal is the highest of the five levels,
                // it is normally the last to be disabled.
                _log?.Fatal(message);
            }
        }

        /// <summary>
        /// Logs message if fatal level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Fatal(object? message, Exception exception) {
            // This is the overload Exception(ex, message) calls, so turning Fatal off also
            // silences every Exception call.
            if (IsFatalEnabled) {
                // The message arrives here as the string passed to Exception, and ex is attached
                // beside it.
                _log?.Fatal(message, exception);
            }
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void FatalFormat(string format, object? arg0) {
            // Fatal gate before formatting, as in the other levels.
            if (IsFatalEnabled) {
                _log?.FatalFormat(format, arg0);
            }
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void FatalFormat(string format, params object?[] args) {
            // Four or more values, or a prebuilt array, bind here.
            if (IsFatalEnabled) {
                _log?.FatalFormat(format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void FatalFormat(IFormatProvider provider, string format, params object?[] args) {
            // The provider is used only after the Fatal gate has passed.
            if (IsFatalEnabled) {
                // Culture-specific separators and date patterns come from provider.
                _log?.FatalFormat(provider, format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void FatalFormat(string format, object? arg0, object? arg1) {
            // Two values bind to this fixed-arity overload, so no array is allocated.
            if (IsFatalEnabled) {
                _log?.FatalFormat(format, arg0, arg1);
            }
        }

        /// <summary>
        /// Logs formatted message if fatal level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void FatalFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values bind here; a fourth makes C# fall through to the params overload.
            if (IsFatalEnabled) {
                _log?.FatalFormat(format, arg0, arg1, arg2);
            }
        }

        /// <summary>
        /// Logs message if information level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Info(object? message) {
            // Info sits between Debug and Warn, so a threshold of Info lets this pass while Debug
            // calls are dropped.
            if (IsInfoEnabled) {
                // Forwarded to log4net's Info, which records it at the INFO level.
                _log?.Info(message);
            }
        }

        /// <summary>
        /// Logs message if information level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Info(object? message, Exception exception) {
            // Exception and message are dropped together when Info is off.
            if (IsInfoEnabled) {
                _log?.Info(message, exception);
            }
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void InfoFormat(string format, object? arg0) {
            // Example: "Started in {0} ms" with arg0 = 120 writes Started in 120 ms once Info is
            // enabled.
            if (IsInfoEnabled) {
                _log?.InfoFormat(format, arg0);
            }
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void InfoFormat(string format, params object?[] args) {
            // An object?[] passed alone is spread across the placeholders.
            if (IsInfoEnabled) {
                _log?.InfoFormat(format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void InfoFormat(IFormatProvider provider, string format, params object?[] args) {
            // Same Info gate; provider matters only once formatting runs.
            if (IsInfoEnabled) {
                _log?.InfoFormat(provider, format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void InfoFormat(string format, object? arg0, object? arg1) {
            // Two values bind to this fixed-arity overload rather than the params one.
            if (IsInfoEnabled) {
                _log?.InfoFormat(format, arg0, arg1);
            }
        }

        /// <summary>
        /// Logs formatted message if information level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void InfoFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values bind here; a fourth goes to the params overload.
            if (IsInfoEnabled) {
                _log?.InfoFormat(format, arg0, arg1, arg2);
            }
        }

        /// <summary>
        /// Logs message if warning level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        public void Warn(object? message) {
            // Warn is checked on its own, so an Error threshold turns this off while Error calls
            // still pass.
            if (IsWarnEnabled) {
                // Forwarded to log4net's Warn, which records it at the WARN level.
                _log?.Warn(message);
            }
        }

        /// <summary>
        /// Logs message if warning level is enabled
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="exception">Exception</param>
        public void Warn(object? message, Exception exception) {
            // The exception goes out only together with the message, and only when Warn is on.
            if (IsWarnEnabled) {
                _log?.Warn(message, exception);
            }
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        public void WarnFormat(string format, object? arg0) {
            // Warn gate before any formatting is done.
            if (IsWarnEnabled) {
                _log?.WarnFormat(format, arg0);
            }
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void WarnFormat(string format, params object?[] args) {
            // Four or more values, or a prebuilt array, bind here.
            if (IsWarnEnabled) {
                _log?.WarnFormat(format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="provider">Format provider</param>
        /// <param name="format">Format string</param>
        /// <param name="args">Arguments</param>
        public void WarnFormat(IFormatProvider provider, string format, params object?[] args) {
            // The provider applies only after the Warn gate has passed.
            if (IsWarnEnabled) {
                _log?.WarnFormat(provider, format, args);
            }
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        public void WarnFormat(string format, object? arg0, object? arg1) {
            // Exactly two values bind to this fixed-arity overload.
            if (IsWarnEnabled) {
                _log?.WarnFormat(format, arg0, arg1);
            }
        }

        /// <summary>
        /// Logs formatted message if warning level is enabled
        /// </summary>
        /// <param name="format">Format string</param>
        /// <param name="arg0">Argument 0</param>
        /// <param name="arg1">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        public void WarnFormat(string format, object? arg0, object? arg1, object? arg2) {
            // Three values bind here; a fourth goes to the params overload.
            if (IsWarnEnabled) {
                _log?.WarnFormat(format, arg0, arg1, arg2);
            }
        }

        /// <summary>
        /// Logs message
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="message">Message</param>
        public void Exception(Exception ex, string message) => Fatal(message, ex);
    }
}
