/*
 * Runs a project through the IRunner from ServiceContainer under each ConnectionMgrType. Each run
 * happens on its own thread, and the tests check the events raised, the paths the shared logger
 * records and what remains in table t. ServiceContainer's connection and logger are static and
 * shared, so MakeProject opens the connection, creates the table and resets the logger before each
 * run. Each test reads the database file directly only after Disconnect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SQLRunnerLib.Project;
using SQLRunnerLib.Services;
using SQLServices.Log;
using SQLServices.Runners;
using SQLServices.TransMgr;
using Xunit;

namespace SQLRunner.Tests
{
    public class RunnerTests
    {
        /// <summary>
        /// A server with database "db" (table t) and a project: folder f1 (1.sql, and with its
        /// subfolder sub: 2.sql failing after one insert, 3.sql) and folder f2 (4.sql).
        /// </summary>
        internal static SQLProject MakeProject(TempServer server)
        {
            // The first batch of 2.sql inserts 'b' before its second batch breaks the NOT NULL
            // rule. readme.txt is left out because "sql" is the only listed extension.
            server.Write(@"scripts/f1/1.sql", "INSERT INTO t VALUES ('a');");
            server.Write(@"scripts/f1/sub/2.sql", "INSERT INTO t VALUES ('b');\nGO\nINSERT INTO t VALUES (NULL);");
            server.Write(@"scripts/f1/sub/3.sql", "INSERT INTO t VALUES ('c');");
            server.Write(@"scripts/f2/4.sql", "INSERT INTO t VALUES ('d');");
            server.Write(@"scripts/f2/readme.txt", "not a script");
            var project = new SQLProject();
            project.Extensions.Add("sql");
            // Folder paths are absolute under the temporary server. Only f1 and sub include all
            // subfolders.
            var f1 = new Folder { Path = Path.Combine(server.Path, "scripts", "f1"), IncludeAllFiles = true, IncludeAllSubFolders = true };
            f1.Folders.Add(new Folder { Path = Path.Combine(f1.Path, "sub"), IncludeAllFiles = true, IncludeAllSubFolders = true });
            project.Folders.Add(f1);
            project.Folders.Add(new Folder { Path = Path.Combine(server.Path, "scripts", "f2"), IncludeAllFiles = true });
            ServiceContainer.SQLConnection.OpenConnection(server.Path, null, null, true);
            // The NOT NULL on v is what makes the NULL insert in 2.sql fail.
            ServiceContainer.SQLConnection.GetDatabase("db").Execute("CREATE TABLE t (v TEXT NOT NULL)");
            ServiceContainer.EventLogger.Reset();
            return project;
        }

        /// <summary>Runs as the window does, logging each event the way its controller does.</summary>
        private static List<string> Run(IRunner runner, bool interruptAfterFirst = false)
        {
            var events = new List<string>();
            // Each handler also writes to the shared logger, as the controller does, so the logged
            // paths can be checked afterwards.
            runner.ScriptExecuted += (s, e) =>
            {
                events.Add("ok " + e.FileName);
                ServiceContainer.EventLogger.AddOk(e.FileName);
                // The handler runs on the runner's thread, so this interrupts the run itself. The
                // runner then reports cancellation before the next script.
                if (interruptAfterFirst) Thread.CurrentThread.Interrupt();
            };
            runner.ScriptExecError += (s, e) =>
            {
                events.Add("error " + e.FileName + ": " + e.ErrorMsg);
                ServiceContainer.EventLogger.AddError(e.FileName, e.ErrorMsg);
            };
            runner.ExecutionFinished += (s, e) => events.Add("finished cancelled=" + e.WasCancelled);
            // Join waits for the run to end, so every event has been recorded before the list is
            // returned.
            var thread = new Thread(runner.RunScriptsAsync);
            thread.Start();
            thread.Join();
            return events;
        }

        /// <summary>
        /// The expected text is the sorted contents of t. Optimistic and commit-transaction modes
        /// keep 'b' from the half-run 2.sql, and pessimistic mode drops all of 2.sql. Strict mode
        /// stops at the error, and it and rollback-transaction mode leave no rows, for which
        /// group_concat gives null.
        /// </summary>
        [Theory]
        [InlineData(ConnectionMgrType.OptimisticConnMgr, "a,b,c,d", false)]
        [InlineData(ConnectionMgrType.PessimisticConnMgr, "a,c,d", false)]
        [InlineData(ConnectionMgrType.StrictConnMgr, null, true)]
        [InlineData(ConnectionMgrType.CommitTransactionConnMgr, "a,b,c,d", false)]
        [InlineData(ConnectionMgrType.RollbackTransactionConnMgr, null, false)]
        public void EachModeLeavesTheDatabaseAsItSays(ConnectionMgrType mode, string expected, bool stops)
        {
            using (var server = new TempServer("db"))
            {
                var project = MakeProject(server);
                // Files are ordered with a folder's own files first, then its subfolders, then the
                // next folder.
                Assert.Equal(new[] { "1.sql", "2.sql", "3.sql", "4.sql" },
                    SQLProject.FilesInProject(project).Cast<FileInfo>().Select(f => f.Name));
                var runner = ServiceContainer.CreateRunner(project);
                runner.ConnectionMgrType = mode;

                var events = Run(runner);

                var expectedEvents = new List<string> { "ok 1.sql", "error 2.sql: NOT NULL constraint failed: t.v" };
                if (!stops) expectedEvents.AddRange(new[] { "ok 3.sql", "ok 4.sql" });
                expectedEvents.Add("finished cancelled=False");
                // Removing SQLite's "SQLite Error 19: '...'." wrapper leaves only the constraint
                // message to compare.
                Assert.Equal(expectedEvents, events.Select(e => e.Replace("SQLite Error 19: '", "").Replace("'.", "")));
                // The logged folder path is expected as "/" followed by the folder path with each
                // '/' turned into '\'.
                string f1 = "/" + Path.Combine(server.Path, "scripts", "f1").Replace('/', '\\');
                var paths = ServiceContainer.EventLogger.Events(false).Cast<IItemLog>().Select(i => i.Path.FullPath() + @"\" + i.Name);
                var expectedPaths = new List<string> { f1 + @"\1.sql", f1 + @"\sub\2.sql" };
                if (!stops) expectedPaths.AddRange(new[] { f1 + @"\sub\3.sql", f1.Replace(@"\f1", @"\f2") + @"\4.sql" });
                Assert.Equal(expectedPaths, paths);
                // Whatever the mode, no transaction is left open when the run ends.
                Assert.Equal(0, ServiceContainer.SQLConnection.GetDatabase().GetTranCount());
                ServiceContainer.SQLConnection.Disconnect();
                // The ORDER BY subquery makes the group_concat order fixed. Strict and rollback
                // modes leave no rows, so the cast gives null.
                Assert.Equal(expected, server.Scalar("db", "SELECT group_concat(v) FROM (SELECT v FROM t ORDER BY v)") as string);
            }
        }

        [Fact]
        public void InterruptCancelsBeforeTheNextScriptAndRollsBack()
        {
            using (var server = new TempServer("db"))
            {
                var runner = ServiceContainer.CreateRunner(MakeProject(server));
                runner.ConnectionMgrType = ConnectionMgrType.CommitTransactionConnMgr;

                // Cancelling after 1.sql in commit-transaction mode rolls back its insert, so the
                // table ends empty.
                Assert.Equal(new[] { "ok 1.sql", "finished cancelled=True" }, Run(runner, interruptAfterFirst: true));
                ServiceContainer.SQLConnection.Disconnect();
                Assert.Equal(0L, server.Scalar("db", "SELECT COUNT(*) FROM t"));
            }
        }

        [Fact]
        public void ScriptEndingTheManagersTransactionIsItsError()
        {
            using (var server = new TempServer("db"))
            {
                var project = MakeProject(server);
                // The script commits the manager's transaction itself, and this is reported as
                // that script's error. Its 'a' stays because the COMMIT saved it before rollback
                // mode could undo it.
                server.Write(@"scripts/f1/1.sql", "INSERT INTO t VALUES ('a'); COMMIT;");
                var runner = ServiceContainer.CreateRunner(project);
                runner.ConnectionMgrType = ConnectionMgrType.RollbackTransactionConnMgr;

                var events = Run(runner);
                Assert.Equal("error 1.sql: The script ended the connection manager's transaction", events[0]);
                ServiceContainer.SQLConnection.Disconnect();
                Assert.Equal("a", server.Scalar("db", "SELECT group_concat(v) FROM t"));
            }
        }

        [Fact]
        public void OptimisticRollsBackWhatAFailingScriptLeftOpen()
        {
            using (var server = new TempServer("db"))
            {
                var project = MakeProject(server);
                // 1.sql opens its own transaction and fails inside it. Optimistic mode rolls that
                // back, so 1.sql adds nothing, later scripts do not run inside it, and only 'b'
                // from 2.sql's first batch joins c and d.
                server.Write(@"scripts/f1/1.sql", "BEGIN TRANSACTION;\nINSERT INTO t VALUES (NULL);");
                var runner = ServiceContainer.CreateRunner(project);
                runner.ConnectionMgrType = ConnectionMgrType.OptimisticConnMgr;

                var events = Run(runner);
                Assert.Equal(new[] { "ok 3.sql", "ok 4.sql" }, events.Where(e => e.StartsWith("ok ")));
                ServiceContainer.SQLConnection.Disconnect();
                Assert.Equal("b,c,d", server.Scalar("db", "SELECT group_concat(v) FROM (SELECT v FROM t ORDER BY v)"));
            }
        }

        [Fact]
        public void RunWithoutAnOpenDatabaseFinishesAsCancelled()
        {
            // "." names the working directory as the server, and no database is selected, so the
            // run reports cancellation without running any script.
            ServiceContainer.SQLConnection.OpenConnection(".", null, null, true);
            var events = Run(ServiceContainer.CreateRunner(new SQLProject()));
            Assert.Equal(new[] { "finished cancelled=True" }, events);
        }
    }
}
