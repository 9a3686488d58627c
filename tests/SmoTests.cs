using System;
using System.IO;
using Microsoft.SqlServer.Management.Common;
using SQLRunnerSMO;
using Xunit;

namespace SQLRunner.Tests
{
    public class SmoTests
    {
        [Fact]
        public void OpenConnectionListsTheServersDatabases()
        {
            using (var server = new TempServer("beta", "alpha"))
            {
                var conn = new SqlServerSmo();
                conn.OpenConnection(server.Path, null, null, true);
                Assert.Equal(new object[] { "alpha", "beta" }, conn.ListOfDatabases().ToArray());
                Assert.True(conn.VersionMajor >= 3);
            }
        }

        [Fact]
        public void UnknownServerFolderFails()
        {
            var conn = new SqlServerSmo();
            conn.OpenConnection(Path.Combine(Path.GetTempPath(), "no-such-server-" + Guid.NewGuid()), "sa", "pwd", false);
            Assert.Throws<ConnectionFailureException>(() => conn.ListOfDatabases());
        }

        [Fact]
        public void ExecuteRunsEachGoBatchAndAnotherConnectionReadsTheResult()
        {
            using (var server = new TempServer("shop"))
            {
                var conn = new SqlServerSmo();
                conn.OpenConnection(server.Path, null, null, true);
                var db = conn.GetDatabase("shop");
                db.Execute("CREATE TABLE item (name TEXT)\nGO\nINSERT INTO item VALUES ('a');\nINSERT INTO item VALUES ('b')\n go \n");
                Assert.Same(db, conn.GetDatabase());

                Assert.Equal("a,b", server.Scalar("shop", "SELECT group_concat(name) FROM item"));
                conn.Disconnect();
            }
        }

        [Fact]
        public void TranCountFollowsAScriptsTransaction()
        {
            using (var server = new TempServer("shop"))
            {
                var conn = new SqlServerSmo();
                conn.OpenConnection(server.Path, null, null, true);
                var db = conn.GetDatabase("shop");
                Assert.Equal(0, db.GetTranCount());
                db.Execute("BEGIN TRANSACTION; CREATE TABLE t (x INT);");
                Assert.Equal(1, db.GetTranCount());
                db.Execute("COMMIT");
                Assert.Equal(0, db.GetTranCount());
                conn.Disconnect();
            }
        }

        [Fact]
        public void BadSqlThrowsWithSqlitesMessageInside()
        {
            using (var server = new TempServer("shop"))
            {
                var conn = new SqlServerSmo();
                conn.OpenConnection(server.Path, null, null, true);
                var db = conn.GetDatabase("shop");
                var e = Assert.Throws<ExecutionFailureException>(() => db.Execute("SELECT * FROM missing_table"));
                Assert.Contains("no such table: missing_table", e.InnerException.Message);
                Assert.Null(db.ParseException(e));
                Assert.Throws<ConnectionFailureException>(() => conn.GetDatabase("nodb").Execute("SELECT 1"));
                conn.Disconnect();
            }
        }

        [Fact]
        public void GetDatabaseBeforeANamedOneThrows()
        {
            var conn = new SqlServerSmo();
            Assert.Throws<ApplicationException>(() => conn.GetDatabase("x"));
            conn.OpenConnection(".", null, null, true);
            Assert.Throws<ApplicationException>(() => conn.GetDatabase());
        }

        [Fact]
        public void ServerFinderListsFoldersWithADatabaseOrNull()
        {
            string cwd = Directory.GetCurrentDirectory();
            using (var root = new TempServer())
            {
                try
                {
                    Directory.SetCurrentDirectory(root.Path);
                    Assert.Null(new Util().GetSQLServers());
                    root.Write(Path.Combine("srvB", "x.db"), "");
                    root.Write(Path.Combine("srvA", "y.db"), "");
                    root.Write(Path.Combine("plain", "notes.txt"), "");
                    Assert.Equal(new[] { "srvA", "srvB" }, new Util().GetSQLServers());
                }
                finally
                {
                    Directory.SetCurrentDirectory(cwd);
                }
            }
        }
    }
}
