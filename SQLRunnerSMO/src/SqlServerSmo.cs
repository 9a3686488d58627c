/*
 * Holds the credentials and the single SMO Server for one SQL Server, and hands out a cached
 * connection wrapper for each database. OpenConnection must run first: it stores the credentials
 * and builds a server with no database, and GetDatabase throws until then. Choosing a different
 * database goes through Reset, which disconnects and replaces the Server, so only the newest
 * wrapper follows the live connection.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using SQLServices.Repository;

namespace SQLRunnerSMO
{
    public class SqlServerSmo : ISQLConnection
    {
        /// <summary>
        /// Null before OpenConnection and after Disconnect, and VersionMajor needs it to be set.
        /// </summary>
        internal Server SqlServer;
        public bool LoginSecure { get; private set; }
        public string ServerName { get; private set; }
        public string UserId { get; private set; }
        public string Password { get; private set; }
        public int VersionMajor
        {
            get
            {
                return SqlServer.Information.Version.Major;
            }
        }

        private string DatabaseName;

        public void OpenConnection(string serverName, string userId, string password, bool trusted)
        {
            LoginSecure = trusted;
            ServerName = serverName;
            UserId = userId;
            Password = password;
            DatabaseName = string.Empty;
            Reset();
        }

        private SqlConnSmo MainConn;
        public ISQLDBConn GetDatabase(string databaseName)
        {
            if (SqlServer == null)
            {
                throw new ApplicationException(
                    "Connection to the SQL Server was not established, please call the 'OpenConnection' method before this method is executed");
            }

            // Example: calling GetDatabase("A") twice returns the same wrapper, and a later
            // GetDatabase("B") reconnects and builds a new one. An empty name never hits the
            // cache.
            if (DatabaseName != string.Empty && DatabaseName.Equals(databaseName))
            {
                return MainConn;
            }
            DatabaseName = databaseName;

            Reset();

            MainConn = new SqlConnSmo(this);

            return MainConn;
        }

        public ISQLDBConn GetDatabase()
        {
            // Empty means OpenConnection ran but no named database has been chosen yet.
            if (DatabaseName == string.Empty)
            {
                throw new ApplicationException(
                    "Internal database has not been initialise, please use the overloaded method" +
                    " indicating the database name to retrieve");
            }
            return GetDatabase(DatabaseName);
        }

        
        public void Reset()
        {
            Disconnect();
            // NoAutoDisconnect keeps one session open between commands, so session state such as
            // open transactions carries across Execute calls.
            var con = new ServerConnection(ServerName)
            {
                ApplicationName = "SQLRunner",
                DatabaseName = DatabaseName,
                AutoDisconnectMode = AutoDisconnectMode.NoAutoDisconnect,
                NonPooledConnection = true,
                LoginSecure = LoginSecure
            };
            // With Windows login, the stored user and password are ignored.
            if (!LoginSecure)
            {
                con.Login = UserId;
                con.Password = Password;
            }
            SqlServer = new Server(con);
        }


        public void Disconnect()
        {
            // A second call does nothing.
            if (SqlServer == null) return;
            SqlServer.ConnectionContext.Disconnect();
            SqlServer = null;
        }

        public ArrayList ListOfDatabases()
        {
            if (SqlServer == null)
            {
                return null;
            }
            return new ArrayList((from Database database in SqlServer.Databases select database.Name).ToArray());
        }
        

    }
}
