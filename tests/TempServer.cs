using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SQLRunner.Tests
{
    /// <summary>A server folder of the SQLite stand-in, with empty databases, removed on dispose.</summary>
    public sealed class TempServer : IDisposable
    {
        public readonly string Path;

        public TempServer(params string[] databases)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "srv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            foreach (string db in databases)
                File.WriteAllBytes(System.IO.Path.Combine(Path, db + ".db"), new byte[0]);
        }

        /// <summary>Writes a file under the server folder and returns its full path.</summary>
        public string Write(string relative, string text)
        {
            string file = System.IO.Path.Combine(Path, relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>Reads one value from a database straight through SQLite.</summary>
        public object Scalar(string database, string sql)
        {
            SQLitePCL.Batteries_V2.Init();
            using (var conn = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + System.IO.Path.Combine(Path, database + ".db") + ";Pooling=False"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
