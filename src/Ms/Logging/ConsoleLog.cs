/*
 * Writes log messages to standard output through ILog, with every level reported as enabled so
 * each call prints. Debug output keeps the default console color, while Error and Fatal switch the
 * foreground to red, Info to green and Warn to yellow, resetting it after the write. Overloads
 * that take an exception print the message and then only that exception's stack trace. The Format
 * overloads hand their format and arguments straight to Console.WriteLine or string.Format, and
 * Exception(ex, message) goes through the Fatal path.
 */
using System;

namespace Ms.Logging;

/// <summary>
/// Internal, so code outside this assembly reaches it only as an ILog, for example the one
/// ConsoleLogFactory hands out.
/// </summary>
internal class ConsoleLog : ILog
{
    /// <summary>
    /// The level flags are constant true, so the guard in each method always passes; making one
    /// return false would silence every method of that level.
    /// </summary>
    public bool IsDebugEnabled => true;

    public bool IsErrorEnabled => true;

    public bool IsFatalEnabled => true;

    public bool IsInfoEnabled => true;

    public bool IsWarnEnabled => true;

    public void Debug(object message)
    {
        if (IsDebugEnabled) Console.WriteLine(message);
    }

    /// <summary>
    /// Prints the message and then exception.StackTrace, not the exception's message or type; a
    /// null exception throws NullReferenceException, and an exception that was never thrown has a
    /// null stack trace, which prints as an empty line.
    /// </summary>
    public void Debug(object message, Exception exception)
    {
        if (IsDebugEnabled)
        {
            Console.WriteLine(message);
            Console.WriteLine(exception.StackTrace);
        }
    }

    /// <summary>
    /// Composite formatting replaces {0} in format with arg0; an index with no matching argument
    /// throws FormatException.
    /// </summary>
    public void DebugFormat(string format, object arg0)
    {
        if (IsDebugEnabled) Console.WriteLine(format, arg0);
    }

    public void DebugFormat(string format, params object[] args)
    {
        // args is passed on as the argument array, so {0}, {1} and so on map to its elements in
        // order.
        if (IsDebugEnabled) Console.WriteLine(format, args);
    }

    public void DebugFormat(IFormatProvider provider, string format, params object[] args)
    {
        // Formats with the given provider first, for example a culture that decides the decimal
        // separator, and then writes the finished string.
        if (IsDebugEnabled) Console.WriteLine(string.Format(provider, format, args));
    }

    public void DebugFormat(string format, object arg0, object arg1)
    {
        if (IsDebugEnabled) Console.WriteLine(format, arg0, arg1);
    }

    public void DebugFormat(string format, object arg0, object arg1, object arg2)
    {
        if (IsDebugEnabled) Console.WriteLine(format, arg0, arg1, arg2);
    }

    /// <summary>
    /// ResetColor restores the console's default colors so later writes are not left red.
    /// </summary>
    public void Error(object message)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(message);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// The reset comes after both lines, so the stack trace is printed in red as well.
    /// </summary>
    public void Error(object message, Exception exception)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(message);
            Console.WriteLine(exception.StackTrace);
            Console.ResetColor();
        }
    }

    public void ErrorFormat(string format, object arg0)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// This and the other Format overloads behave like their DebugFormat counterparts, wrapped in
    /// the level's color.
    /// </summary>
    public void ErrorFormat(string format, params object[] args)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, args);
            Console.ResetColor();
        }
    }

    public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(string.Format(provider, format, args));
            Console.ResetColor();
        }
    }

    public void ErrorFormat(string format, object arg0, object arg1)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0, arg1);
            Console.ResetColor();
        }
    }

    public void ErrorFormat(string format, object arg0, object arg1, object arg2)
    {
        if (IsErrorEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0, arg1, arg2);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// Fatal uses the same red as Error, so the two levels look alike on screen.
    /// </summary>
    public void Fatal(object message)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(message);
            Console.ResetColor();
        }
    }

    public void Fatal(object message, Exception exception)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(message);
            Console.WriteLine(exception.StackTrace);
            Console.ResetColor();
        }
    }

    public void FatalFormat(string format, object arg0)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0);
            Console.ResetColor();
        }
    }

    public void FatalFormat(string format, params object[] args)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, args);
            Console.ResetColor();
        }
    }

    public void FatalFormat(IFormatProvider provider, string format, params object[] args)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(string.Format(provider, format, args));
            Console.ResetColor();
        }
    }

    public void FatalFormat(string format, object arg0, object arg1)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0, arg1);
            Console.ResetColor();
        }
    }

    public void FatalFormat(string format, object arg0, object arg1, object arg2)
    {
        if (IsFatalEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine(format, arg0, arg1, arg2);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// Info output is green, reset after each write.
    /// </summary>
    public void Info(object message)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(message);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// The stack trace is printed in green along with the message.
    /// </summary>
    public void Info(object message, Exception exception)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(message);
            Console.WriteLine(exception.StackTrace);
            Console.ResetColor();
        }
    }

    public void InfoFormat(string format, object arg0)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(format, arg0);
            Console.ResetColor();
        }
    }

    public void InfoFormat(string format, params object[] args)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(format, args);
            Console.ResetColor();
        }
    }

    public void InfoFormat(IFormatProvider provider, string format, params object[] args)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(string.Format(provider, format, args));
            Console.ResetColor();
        }
    }

    public void InfoFormat(string format, object arg0, object arg1)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(format, arg0, arg1);
            Console.ResetColor();
        }
    }

    public void InfoFormat(string format, object arg0, object arg1, object arg2)
    {
        if (IsInfoEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine(format, arg0, arg1, arg2);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// Warn output is yellow.
    /// </summary>
    public void Warn(object message)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(message);
            Console.ResetColor();
        }
    }

    public void Warn(object message, Exception exception)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(message);
            Console.WriteLine(exception.StackTrace);
            Console.ResetColor();
        }
    }

    public void WarnFormat(string format, object arg0)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(format, arg0);
            Console.ResetColor();
        }
    }

    public void WarnFormat(string format, params object[] args)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(format, args);
            Console.ResetColor();
        }
    }

    public void WarnFormat(IFormatProvider provider, string format, params object[] args)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(string.Format(provider, format, args));
            Console.ResetColor();
        }
    }

    public void WarnFormat(string format, object arg0, object arg1)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(format, arg0, arg1);
            Console.ResetColor();
        }
    }

    public void WarnFormat(string format, object arg0, object arg1, object arg2)
    {
        if (IsWarnEnabled)
        {
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine(format, arg0, arg1, arg2);
            Console.ResetColor();
        }
    }

    /// <summary>
    /// The parameters are in reverse order to Fatal(message, exception); this writes the message
    /// and the stack trace of ex in red.
    /// </summary>
    public void Exception(Exception ex, string message)
    {
        Fatal(message, ex);
    }
}
