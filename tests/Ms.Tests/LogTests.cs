/*
 * Exercises the logging layer: a static LogManager whose factory falls back to console output when
 * cleared, and Serilog and log4net factories built from a name, a configuration callback, a
 * LoggerConfiguration or a log4net XML file. It also covers AsyncHelper reporting swallowed
 * exceptions through the current log, and resolving ILogManager from dependency injection. The
 * LogManager factory is process-wide state, so tests that set it clear it again in finally with
 * SetLogFactory(null!), which restores the console factory. File checks read logs that loggers
 * still hold open.
 */
using Microsoft.Extensions.DependencyInjection;
using Ms.Data;
using Ms.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace Ms.Tests;

public class LogTests
{
    /// <summary>
    /// In-memory Serilog sink that keeps every emitted event so tests can inspect rendered messages
    /// and exceptions directly.
    /// </summary>
    private class ListSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new();

        public void Emit(LogEvent logEvent) => Events.Add(logEvent);
    }

    private static string ReadShared(string path)
    {
        // FileShare.ReadWrite lets the file be opened while a logger still has it open for
        // writing; a default share mode could fail with a sharing violation.
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        return new StreamReader(stream).ReadToEnd();
    }

    [Fact]
    public void LogManager_WritesToTheConsoleUntilAFactoryIsSet()
    {
        // Starts from a cleared factory so output goes to the console writer captured below.
        LogManager.SetLogFactory(null!);
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            LogManager.Log.Info("hello console");
            LogManager.Log.ErrorFormat("n={0}", 5);
        }
        finally
        {
            // Restores the real console in finally so a failing log call cannot leave later output
            // redirected.
            Console.SetOut(console);
        }
        // The console factory writes only the message per line, with format arguments filled in:
        // n={0} with 5 gives n=5.
        Assert.Equal(new[] { "hello console", "n=5" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        Assert.IsType<ConsoleLogFactory>(LogManager.LogFactory);

        var sink = new ListSink();
        var factory = new SerilogLogFactory(c => c.WriteTo.Sink(sink));
        LogManager.SetLogFactory(factory);
        try
        {
            Assert.Same(factory, LogManager.LogFactory);
            LogManager.Log.Warn("redirected");
            Assert.Equal("redirected", sink.Events.Single().RenderMessage());
        }
        finally
        {
            LogManager.SetLogFactory(null!);
        }
    }

    [Fact]
    public async Task AsyncHelper_LogsThrowsAndReturnsResults()
    {
        var sink = new ListSink();
        LogManager.SetLogFactory(new SerilogLogFactory(c => c.WriteTo.Sink(sink)));
        try
        {
            // Run catches the exception instead of rethrowing, so the await completes and the
            // exception is found on the single logged event.
            await AsyncHelper.Run(() => throw new InvalidOperationException("boom"));
            Assert.Equal("boom", sink.Events.Single().Exception!.Message);

            Assert.True((await AsyncHelper.RunForApiResult(() => new ApiResult(true))).Success);
            // An untyped failure returns the shared ApiResult.Failed instance, while the typed
            // form builds a failed result carrying the exception message.
            Assert.Same(ApiResult.Failed, await AsyncHelper.RunForApiResult(() => throw new Exception("failed")));
            Assert.Equal(5, (await AsyncHelper.RunForApiResult(() => new ApiResult<int>(true, data: 5))).Data);
            var typed = await AsyncHelper.RunForApiResult<int>(() => throw new Exception("bad input"));
            Assert.False(typed.Success);
            Assert.Equal("bad input", typed.Message);
            // Three events: the one from Run plus one per failing RunForApiResult call; the
            // successful calls log nothing.
            Assert.Equal(3, sink.Events.Count);
        }
        finally
        {
            LogManager.SetLogFactory(null!);
        }
    }

    [Fact]
    public void Log4Net_WritesAtTheShippedConfigLevel()
    {
        // The GUID suffix keeps this factory's name distinct from every other factory in the test
        // process.
        var log = new Log4NetLogFactory("l2-" + Guid.NewGuid()).Log;
        Assert.False(log.IsDebugEnabled);
        Assert.True(log.IsInfoEnabled);

        var marker = Guid.NewGuid().ToString();
        log.Debug("debug " + marker);
        log.Info("info " + marker);
        log.Exception(new Exception("fatal " + marker), "failed");
        // The shipped config writes to logs/log.log under the output folder; the marker picks out
        // this run's lines, and the Debug line must be absent because Debug is disabled.
        var text = ReadShared(Path.Combine(AppContext.BaseDirectory, "logs", "log.log"));
        Assert.Contains("info " + marker, text);
        Assert.Contains("fatal " + marker, text);
        Assert.DoesNotContain("debug " + marker, text);
    }

    [Fact]
    public void Log4Net_GivesOneLoggerPerName()
    {
        var factory = new Log4NetLogFactory("l2-" + Guid.NewGuid());
        // Loggers are cached per name, so the same name returns the same instance.
        Assert.Same(factory.GetLog("a"), factory.GetLog("a"));
        Assert.NotSame(factory.GetLog("a"), factory.GetLog("b"));
        // An empty name and a null type both return the default Log, and GetLog<T> uses the type's
        // short name.
        Assert.Same(factory.Log, factory.GetLog(""));
        Assert.Same(factory.Log, factory.GetLog((Type)null!));
        Assert.Same(factory.GetLog(nameof(LogTests)), factory.GetLog<LogTests>());
        Assert.Throws<ArgumentNullException>(() => new Log4NetLogFactory(""));
    }

    [Fact]
    public void Serilog_ByNameActionAndConfiguration()
    {
        // Built from a name alone, the Serilog factory enables Debug, and GetLog with that same
        // name, an empty name or a null type returns its default Log.
        var byName = new SerilogLogFactory("l3");
        Assert.True(byName.Log.IsDebugEnabled);
        Assert.Same(byName.Log, byName.GetLog("l3"));
        Assert.Same(byName.Log, byName.GetLog(""));
        Assert.Same(byName.Log, byName.GetLog((Type)null!));
        Assert.Same(byName.GetLog(nameof(LogTests)), byName.GetLog<LogTests>());
        Assert.NotSame(byName.Log, byName.GetLog<LogTests>());

        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "action.log");
        var byAction = new SerilogLogFactory(c => c.MinimumLevel.Information().WriteTo.File(file));
        byAction.Log.Debug("hidden");
        // InfoFormat passes a Serilog message template, so {Value} is filled by the argument and
        // renders as value 42, while the Debug line is below the Information minimum.
        byAction.Log.InfoFormat("value {Value}", 42);
        var text = ReadShared(file);
        Assert.Contains("value 42", text);
        Assert.DoesNotContain("hidden", text);

        // A ready LoggerConfiguration is used as given; its Warning minimum disables Info.
        var byConfiguration = new SerilogLogFactory(new LoggerConfiguration().MinimumLevel.Warning());
        Assert.False(byConfiguration.Log.IsInfoEnabled);
        Assert.True(byConfiguration.Log.IsWarnEnabled);

        // Empty names, null configurations and an empty config path are all rejected.
        Assert.Throws<ArgumentNullException>(() => new SerilogLogFactory(""));
        Assert.Throws<ArgumentNullException>(() => new SerilogLogFactory((Action<LoggerConfiguration>)null!));
        Assert.Throws<ArgumentNullException>(() => new SerilogLogFactory((LoggerConfiguration)null!));
        Assert.Throws<ArgumentNullException>(() => new SerilogLogFactory("l3", ""));
    }

    [Fact]
    public void Serilog_FollowsALog4NetConfig()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var config = Path.Combine(folder, "log4net.config");
        // Root level WARN disables Info. The errors appender keeps only ERROR events through
        // LevelMatchFilter and caps its file at 1KB; the all appender has no filter and a 1GB cap.
        File.WriteAllText(config, $"""
            <configuration>
              <log4net>
                <root><level value="WARN" /></root>
                <appender name="errors" type="log4net.Appender.RollingFileAppender">
                  <file value="{folder}/errors.log" />
                  <maxSizeRollBackups value="2" />
                  <maximumFileSize value="1KB" />
                  <filter type="log4net.Filter.LevelMatchFilter"><levelToMatch value="ERROR" /></filter>
                </appender>
                <appender name="all" type="log4net.Appender.RollingFileAppender">
                  <file value="{folder}/all.log" />
                  <maximumFileSize value="1GB" />
                </appender>
              </log4net>
            </configuration>
            """);

        var log = new SerilogLogFactory("l3-config", config).Log;
        Assert.False(log.IsInfoEnabled);
        log.Warn("warned");
        // Each error line carries 80 padding characters so that 30 of them pass the 1KB limit.
        for (var i = 0; i < 30; i++)
        {
            log.Error($"error {i} " + new string('x', 80));
        }

        var errors = ReadShared(Path.Combine(folder, "errors.log"));
        Assert.Contains("error 0 ", errors);
        Assert.DoesNotContain("warned", errors);
        // 30 lines make about 3.5KB; the file stops with the line that crosses 1KB.
        Assert.InRange(new FileInfo(Path.Combine(folder, "errors.log")).Length, 1024, 1300);
        var all = ReadShared(Path.Combine(folder, "all.log"));
        // The unfiltered appender receives the warning and every error up to the last.
        Assert.Contains("warned", all);
        Assert.Contains("error 29 ", all);

        // A config path that does not exist falls back to the default setup, where Debug is
        // enabled.
        Assert.True(new SerilogLogFactory("l3-missing", Path.Combine(folder, "none.config")).Log.IsDebugEnabled);
    }

    [Fact]
    public void Serilog_LoggersShareTheirLogFiles()
    {
        var byName = new SerilogLogFactory("l3-shared");
        var byConfig = new SerilogLogFactory("l3-shared-config", Path.Combine(AppContext.BaseDirectory, "log4net.config"));
        // Three loggers, two from different factories and one named child, each write 50 lines for
        // 150 in all.
        var loggers = new[] { byName.Log, byConfig.Log, byName.GetLog("l3-shared-named") };
        var marker = Guid.NewGuid().ToString("N");
        for (var i = 0; i < 50; i++)
        {
            for (var j = 0; j < loggers.Length; j++)
            {
                loggers[j].Info($"{marker} {j} {i}");
            }
        }

        // The log*.log pattern also picks up rolled files. The total must be 150, and each line
        // must match the shared layout of timestamp, offset, [INF] level, marker, logger index and
        // line index.
        var lines = Directory.GetFiles("logs", "log*.log").SelectMany(f => ReadShared(f).Split('\n'))
            .Where(l => l.Contains(marker)).ToArray();
        Assert.Equal(150, lines.Length);
        Assert.All(lines, l => Assert.Matches($@"^\d{{4}}-\d\d-\d\d [\d:.]+ [+-][\d:]+ \[INF\] {marker} \d \d+$", l));
    }

    [Fact]
    public void LogManager_IsResolvedFromServices()
    {
        var services = new ServiceCollection();
        // AddLog returns a builder whose Services is the same collection, so further registrations
        // can chain.
        Assert.Same(services, services.AddLog().Services);
        var manager = services.BuildServiceProvider().GetRequiredService<ILogManager>();
        var factory = new SerilogLogFactory(new LoggerConfiguration());
        // The factory is set after the manager was resolved, yet the manager reports it, so
        // ILogManager reads the static LogManager state on each access.
        LogManager.SetLogFactory(factory);
        try
        {
            Assert.Same(factory, manager.LogFactory);
            Assert.Same(factory.Log, manager.Log);
        }
        finally
        {
            LogManager.SetLogFactory(null!);
        }
    }
}
