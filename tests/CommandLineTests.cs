/*
 * Checks that LineParser turns command-line arguments into a server, database, login,
 * connection-manager mode and error level, and reports bad arguments through its Error text. It
 * also checks that LineController.start returns 0 or 1 to match the run. Projects come from
 * RunnerTests.MakeProject on a temporary server folder and are saved to a file, so the parser
 * reads a real project file.
 */
using System.IO;
using SQLRunnerLib;
using SQLRunnerLib.Util;
using SQLServices.TransMgr;
using Xunit;

namespace SQLRunner.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void ParserReadsOptionsAndTheProjectFile()
        {
            using (var server = new TempServer("db"))
            {
                string file = Path.Combine(server.Path, "p.sqlrunner");
                RunnerTests.MakeProject(server).Serialize(file);

                // The project file is a bare argument, with no option name. Option names are
                // matched regardless of case, as "-DATABASE" shows.
                var lp = new LineParser(new[] { "-server:srv", file, "-DATABASE:db", "-user:sa", "-password:pw", "-mode:rollbacktransaction", "-errorlevel:Warning" });
                Assert.Null(lp.Error);
                Assert.True(lp.IsProjectAvailable);
                Assert.Equal(2, lp.Project.Folders.Count);
                // Giving a user and password makes Trusted false.
                Assert.Equal(("srv", "db", "sa", "pw", false), (lp.Server, lp.Database, lp.User, lp.Password, lp.Trusted));
                Assert.Equal(ConnectionMgrType.RollbackTransactionConnMgr, lp.ConnectionMgrType);
                Assert.Equal(ErrorLevel.Warning, lp.ErrorLevel);

                // With no -user, -mode or -errorlevel, the expected defaults are a trusted login,
                // the pessimistic manager and ErrorLevel.None.
                lp = new LineParser(new[] { file, "-server:srv" });
                Assert.True(lp.Trusted);
                Assert.Equal(ConnectionMgrType.PessimisticConnMgr, lp.ConnectionMgrType);
                Assert.Equal(ErrorLevel.None, lp.ErrorLevel);
            }
        }

        [Theory]
        [InlineData("-mode:careless", "Unknown mode careless")]
        [InlineData("-colour:red", "Unknown option -colour")]
        [InlineData("-server", "Option -server has no value")]
        [InlineData("missing.sqlrunner", "The project file missing.sqlrunner does not exist.")]
        public void ParserReportsBadArguments(string arg, string error)
        {
            var lp = new LineParser(new[] { arg });
            // StartsWith lets the error text carry more detail after the expected prefix. A parse
            // error leaves no project, and start returns 1 for it.
            Assert.StartsWith(error, lp.Error);
            Assert.False(lp.IsProjectAvailable);
            Assert.Equal(1, new LineController().start(lp));
        }

        [Fact]
        public void ExitCodeFollowsTheRun()
        {
            using (var server = new TempServer("db"))
            {
                string file = Path.Combine(server.Path, "p.sqlrunner");
                RunnerTests.MakeProject(server).Serialize(file);
                // MakeProject's 2.sql fails on its NULL insert. The default pessimistic mode keeps
                // a, c and d, and the failed script makes the exit code 1.
                Assert.Equal(1, new LineController().start(new LineParser(new[] { file, "-server:" + server.Path, "-database:db" })));
                Assert.Equal("a,c,d", server.Scalar("db", "SELECT group_concat(v) FROM t"));

                // Without the NULL batch every script succeeds, so the run exits 0. The mode value
                // is matched regardless of case. Rollback-transaction mode still undoes all of it,
                // as the final check shows.
                server.Write(@"scripts/f1/sub/2.sql", "INSERT INTO t VALUES ('b');");
                Assert.Equal(0, new LineController().start(new LineParser(new[] { file, "-server:" + server.Path, "-database:db", "-mode:Rollbacktransaction" })));
                // An unknown database, a missing server folder and a missing -server each give 1
                // and leave the table as it was.
                Assert.Equal(1, new LineController().start(new LineParser(new[] { file, "-server:" + server.Path, "-database:other" })));
                Assert.Equal(1, new LineController().start(new LineParser(new[] { file, "-server:" + server.Path + "-gone", "-database:db" })));
                Assert.Equal(1, new LineController().start(new LineParser(new[] { file, "-database:db" })));
                Assert.Equal("a,c,d", server.Scalar("db", "SELECT group_concat(v) FROM t"));
            }
        }
    }
}
