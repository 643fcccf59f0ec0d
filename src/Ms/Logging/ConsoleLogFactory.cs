/*
 * Hands out one ConsoleLog, created in the constructor, for every request whatever name, type or
 * generic argument is asked for.
 */
using System;

namespace Ms.Logging;

public class ConsoleLogFactory : ILogFactory
{
    public ILog Log { get; }

    public ConsoleLogFactory()
    {
        Log = new ConsoleLog();
    }
    
    public ILog GetLog(string name)
    {
        return Log;
    }

    public ILog GetLog(Type type)
    {
        return Log;
    }

    public ILog GetLog<T>()
    {
        return Log;
    }
}
