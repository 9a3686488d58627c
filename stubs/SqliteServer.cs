// Stand-in for a SQL Server instance, shared by the SMO and SQL-DMO stand-ins: a server is a
// folder (relative names are taken from the working directory) and each of its databases is a
// SQLite file <name>.db in it. One open SQLite connection per server connection, so a
// transaction lasts across calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    internal sealed class SqliteServer
    {
        private static readonly Regex GoLine = new Regex(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        private static readonly Regex TranCount = new Regex(@"^\s*SELECT\s+@@TRANCOUNT\s*;?\s*$", RegexOptions.IgnoreCase);
        private readonly string _folder;
        private SqliteConnection _connection;
        private string _databaseName;

        static SqliteServer()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        public SqliteServer(string serverName)
        {
            _folder = Path.GetFullPath(serverName ?? "");
        }

        public static string Version
        {
            get { return SQLitePCL.raw.sqlite3_libversion().utf8_to_string(); }
        }

        /// <summary>Fails as an unknown server does when the folder does not exist.</summary>
        public void CheckServer()
        {
            if (!Directory.Exists(_folder))
                throw new InvalidOperationException(string.Format(
                    "A network-related error occurred while establishing a connection to SQL Server: the server was not found ({0}).", _folder));
        }

        public List<string> ListDatabases()
        {
            CheckServer();
            return Directory.GetFiles(_folder, "*.db").Select(Path.GetFileNameWithoutExtension)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Opens (or switches) the one connection to the named database.</summary>
        private SqliteConnection Connection(string databaseName)
        {
            if (_connection != null && string.Equals(_databaseName, databaseName, StringComparison.OrdinalIgnoreCase))
                return _connection;
            CheckServer();
            Close();
            string source = Path.Combine(_folder, databaseName + ".db");
            if (!File.Exists(source))
                throw new InvalidOperationException(string.Format("Cannot open database \"{0}\" requested by the login.", databaseName));
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = source, Pooling = false }.ToString());
            connection.Open();
            _connection = connection;
            _databaseName = databaseName;
            return connection;
        }

        public int GetTranCount(string databaseName)
        {
            return SQLitePCL.raw.sqlite3_get_autocommit(Connection(databaseName).Handle) == 0 ? 1 : 0;
        }

        /// <summary>Runs each batch (split at lines holding only GO); returns the last batch's rows.</summary>
        public DataTable Query(string databaseName, string sql)
        {
            var table = new DataTable();
            if (TranCount.IsMatch(sql))
            {
                table.Columns.Add("", typeof(int));
                table.Rows.Add(GetTranCount(databaseName));
                return table;
            }
            SqliteConnection connection = Connection(databaseName);
            foreach (string batch in GoLine.Split(sql).Where(b => b.Trim().Length > 0))
            {
                table = new DataTable();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = batch;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            table.Columns.Add(reader.GetName(i), typeof(object));
                        var values = new object[reader.FieldCount];
                        while (reader.Read())
                        {
                            reader.GetValues(values);
                            table.Rows.Add(values);
                        }
                        // The batch's later statements run as their results are read, so their errors are raised.
                        while (reader.NextResult()) { }
                    }
                }
            }
            return table;
        }

        /// <summary>Runs the batches and returns the first value of the last batch, or null.</summary>
        public object Execute(string databaseName, string sql)
        {
            DataTable table = Query(databaseName, sql);
            object result = table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
            return result is DBNull ? null : result;
        }

        public void Close()
        {
            if (_connection == null) return;
            _connection.Dispose();
            _connection = null;
            _databaseName = null;
        }

        /// <summary>The folders of the working directory that hold a database.</summary>
        public static List<string> FindServers()
        {
            return Directory.GetDirectories(Directory.GetCurrentDirectory())
                .Where(d => Directory.GetFiles(d, "*.db").Length > 0)
                .Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }
    }
}
