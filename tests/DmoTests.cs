using System;
using System.IO;
using System.Runtime.InteropServices;
using SQLRunnerDMO;
using Xunit;

namespace SQLRunner.Tests
{
    public class DmoTests
    {
        [Fact]
        public void ConnectListExecuteAndCountTransactions()
        {
            using (var server = new TempServer("shop", "archive"))
            {
                var conn = new SQLConnection();
                conn.OpenConnection(server.Path, "sa", "", false);
                // Names come back sorted regardless of case, not in creation order.
                Assert.Equal(new object[] { "archive", "shop" }, conn.ListOfDatabases().ToArray());

                var db = conn.GetDatabase("shop");
                // GetDatabase() with no name returns the same object as the last named one.
                Assert.Same(db, conn.GetDatabase());
                // The GO line splits the text into two batches, which run in order.
                db.Execute("CREATE TABLE item (name TEXT)\nGO\nINSERT INTO item VALUES ('a')");
                Assert.Equal(0, db.GetTranCount());
                db.Execute("BEGIN TRANSACTION; INSERT INTO item VALUES ('b');");
                Assert.Equal(1, db.GetTranCount());
                db.Execute("COMMIT");
                Assert.Equal(0, db.GetTranCount());
                using (var other = new TempServer("shop"))
                {
                    // Reopening on the same SQLConnection switches to the other folder. The count
                    // query succeeds only if the table was created in that folder's file.
                    conn.OpenConnection(other.Path, null, null, true);
                    conn.GetDatabase("shop").Execute("CREATE TABLE moved (n INT)");
                    Assert.Equal(0L, other.Scalar("shop", "SELECT count(*) FROM moved"));
                }
                conn.Dispose();
                // The rows a and b were committed earlier, so a separate SQLite connection sees
                // them after Dispose.
                Assert.Equal("a,b", server.Scalar("shop", "SELECT group_concat(name) FROM item"));
            }
        }

        [Fact]
        public void BadSqlThrowsAndParseExceptionGivesItsText()
        {
            using (var server = new TempServer("shop"))
            {
                var conn = new SQLConnection();
                conn.OpenConnection(server.Path, null, null, true);
                var db = conn.GetDatabase("shop");
                // SQL errors surface as COMException. ParseException returns its message text, and
                // null for any other exception type.
                var e = Assert.Throws<COMException>(() => db.Execute("SELEC 1"));
                Assert.Contains("syntax error", db.ParseException(e));
                Assert.Null(db.ParseException(new InvalidOperationException("other")));
                Assert.Throws<COMException>(() => conn.GetDatabase("nodb"));
                conn.Disconnect();
            }
        }

        [Fact]
        public void GetDatabaseBeforeANamedOneOrAnUnknownServerThrows()
        {
            var conn = new SQLConnection();
            // Asking for the current database before any connection gives ApplicationException,
            // while a missing server folder gives COMException.
            Assert.Throws<ApplicationException>(() => conn.GetDatabase());
            Assert.Throws<COMException>(() => conn.OpenConnection(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid()), null, null, true));
        }
    }
}
