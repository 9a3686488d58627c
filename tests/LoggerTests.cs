/*
 * Checks the log4net-backed Logger in two ways. Each entry keeps the PathItem that was current
 * when it was added, and the totals, error filtering and Reset follow the entries. LogMessage
 * writes each MsgLevel at a matching log4net level, or writes nothing.
 */
using System.Linq;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using SQLLog4net.Log;
using SQLServices.Log;
using Xunit;

namespace SQLRunner.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void EntriesKeepThePathCurrentWhenAddedAndAreCounted()
        {
            var logger = new Logger();
            var root = new PathItem("c:", null);
            var sub = new PathItem("scripts", root);
            // DefaultPath is read when an entry is added, so changing it afterwards leaves the
            // earlier entry on "c:".
            logger.DefaultPath = root;
            var ok = logger.AddOk("a.sql");
            logger.DefaultPath = sub;
            var error = logger.AddError("b.sql", "boom");

            Assert.Equal(EventType.Info, ok.Type);
            Assert.Equal("", ok.Error);
            Assert.Equal("c:", ok.Path.FullPath());
            Assert.Equal(EventType.Error, error.Type);
            Assert.Equal("boom", error.Error);
            // FullPath joins the chain of names with a backslash, so "c:" then "scripts" gives
            // c:\scripts.
            Assert.Equal(@"c:\scripts", error.Path.FullPath());
            Assert.Equal(2, logger.TotalScripts());
            Assert.Equal(1, logger.TotalErrors());
            // Events(true) returns only the error entries; Events(false) returns all of them.
            Assert.Same(error, logger.Events(true).Cast<IItemLog>().Single());
            Assert.Equal(2, logger.Events(false).Count);

            logger.Reset();
            Assert.Equal(0, logger.TotalScripts());
            Assert.Equal(0, logger.TotalErrors());
        }

        [Fact]
        public void LogMessageWritesAtTheLevelItsFlagsPick()
        {
            var appender = new MemoryAppender();
            // MemoryAppender is attached through the root configuration. Events are filtered by
            // logger name so that other loggers' output is ignored.
            BasicConfigurator.Configure(appender);
            var logger = new Logger();

            logger.LogMessage("plain");
            logger.LogMessage("warn", MsgLevel.Warn);
            logger.LogMessage("fatal", MsgLevel.FATAL);
            logger.LogMessage("none", MsgLevel.None);

            var events = appender.GetEvents().Where(e => e.LoggerName == typeof(Logger).FullName).ToList();
            // No level gives Debug, Warn gives Warn, and FATAL is written at Error. MsgLevel.None
            // writes nothing.
            Assert.Equal(new[] { "plain", "warn", "fatal" }, events.Select(e => e.RenderedMessage));
            Assert.Equal(new[] { Level.Debug, Level.Warn, Level.Error }, events.Select(e => e.Level));
        }
    }
}
