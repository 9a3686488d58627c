using System;
using System.IO;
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
                // The databases come back sorted regardless of case, not in creation order.
                Assert.Equal(new object[] { "alpha", "beta" }, conn.ListOfDatabases().ToArray());
            }
        }

        [Fact]
        public void GetDatabaseBeforeANamedOneThrows()
        {
            var conn = new SqlServerSmo();
            // GetDatabase fails before any connection is opened. It also fails on an open server
            // when no database has yet been named.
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
                    // The server finder scans the working directory, so the test moves into the
                    // temporary root. The finally block restores the directory for later tests in
                    // the same process.
                    Directory.SetCurrentDirectory(root.Path);
                    // With no folder holding a .db file, the result is null rather than an empty
                    // list.
                    Assert.Null(new Util().GetSQLServers());
                    root.Write(Path.Combine("srvB", "x.db"), "");
                    root.Write(Path.Combine("srvA", "y.db"), "");
                    root.Write(Path.Combine("plain", "notes.txt"), "");
                    // "plain" holds no .db file, so it is left out; the rest come back sorted.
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
