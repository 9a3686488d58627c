// Stand-in for SQL Server's SMO client library (Microsoft.SqlServer.Management.Common and
// Microsoft.SqlServer.Management.Smo): only the members the project calls, handing the SQL work to
// SQLite through SqliteServer.
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SqlServerStub;

namespace Microsoft.SqlServer.Management.Common
{
    public enum AutoDisconnectMode { DisconnectIfPooled, NoAutoDisconnect }

    /// <summary>Thrown for any failed call; the inner exception carries SQLite's error.</summary>
    public class ExecutionFailureException : Exception
    {
        public ExecutionFailureException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Thrown where the server (folder) or the database cannot be reached.</summary>
    public class ConnectionFailureException : Exception
    {
        public ConnectionFailureException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ServerConnection
    {
        internal readonly SqliteServer Server;

        public ServerConnection(string serverInstance)
        {
            Server = new SqliteServer(serverInstance);
        }

        public string ApplicationName { get; set; }
        public string DatabaseName { get; set; }
        public AutoDisconnectMode AutoDisconnectMode { get; set; }
        public bool NonPooledConnection { get; set; }
        /// <summary>
        /// LoginSecure, Login and Password are stored but never used here, unlike SMO, which
        /// authenticates with them.
        /// </summary>
        public bool LoginSecure { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public void Disconnect()
        {
            Server.Close();
        }

        /// <summary>
        /// This stub returns nothing, whereas SMO's ExecuteNonQuery returns the number of affected
        /// rows.
        /// </summary>
        public void ExecuteNonQuery(string sqlCommand)
        {
            Run(() => Server.Execute(DatabaseName, sqlCommand));
        }

        public object ExecuteScalar(string sqlCommand)
        {
            return Run(() => Server.Execute(DatabaseName, sqlCommand));
        }

        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (InvalidOperationException e)
            {
                throw new ConnectionFailureException(e.Message, e);
            }
            catch (Exception e) when (!(e is ExecutionFailureException || e is ThreadAbortException))
            {
                throw new ExecutionFailureException("An exception occurred while executing a Transact-SQL statement or batch.", e);
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
            Information = new Information();
        }

        public ServerConnection ConnectionContext { get; private set; }
        public Information Information { get; private set; }

        public IEnumerable Databases
        {
            get
            {
                var databases = new ArrayList();
                foreach (string name in ServerConnection.Run(ConnectionContext.Server.ListDatabases))
                    databases.Add(new Database { Name = name });
                return databases;
            }
        }
    }

    public class Information
    {
        public Version Version
        {
            get { return new Version(SqliteServer.Version); }
        }
    }

    public class Database
    {
        public string Name { get; internal set; }
    }

    public static class SmoApplication
    {
        public static DataTable EnumAvailableSqlServers()
        {
            var table = new DataTable();
            // Only a Name column is filled here; SMO's table also has Server, Instance, Version
            // and other columns.
            table.Columns.Add("Name", typeof(string));
            foreach (string name in SqliteServer.FindServers())
                table.Rows.Add(name);
            return table;
        }
    }
}
