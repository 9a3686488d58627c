/*
 * Wraps the SMO ServerConnection of a SqlServerSmo so that scripts and scalar queries run against
 * the database that server selected. The server object owns the connection: its GetDatabase
 * creates this wrapper, and both Clone and the DatabaseName setter call back into a server.
 * GetToken and SetToken join two connections into one SQL Server bound session.
 */
using System;
using Microsoft.SqlServer.Management.Common;
using SQLServices.Repository;

namespace SQLRunnerSMO
{
    public class SqlConnSmo : ISQLDBConn
    {
        /// <summary>
        /// Captured once at construction, so if the server later resets, this field still refers to
        /// the earlier ServerConnection.
        /// </summary>
        readonly ServerConnection SqlConn;

        public ISQLConnection SQLConnection { get; private set; }

        public SqlConnSmo(SqlServerSmo server)
        {
            SqlConn = server.SqlServer.ConnectionContext;
            SQLConnection = server;
        }

        public string DatabaseName
        {
            get
            {
                return SqlConn.DatabaseName;
            }
            
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                // The owning server does the selection and reconnects under the new name.
                SQLConnection.GetDatabase(value);
            }
        }

        public ISQLDBConn Clone()
        {
            // A new server object gives a separate non-pooled connection with the same credentials
            // and database.
            var server = new SqlServerSmo();
            server.OpenConnection(SQLConnection.ServerName, SQLConnection.UserId, SQLConnection.Password, SQLConnection.LoginSecure);
            return server.GetDatabase(DatabaseName);
        }

        

        public void Execute(string sqlScript)
        {
            SqlConn.ExecuteNonQuery(sqlScript);
        }


        public long GetTranCount()
        {
            var tranCount = SqlConn.ExecuteScalar("SELECT @@TranCount");
            if (tranCount == null)
            {
                return -1;
            }
            return (int) tranCount;
        }

        public string GetToken()
        {
            var token = SqlConn.ExecuteScalar("DECLARE @token varchar(255) exec sp_getbindtoken @token output Select @token token");
            if (token == null)
            {
                return null;
            }
            return (string) token;
        }

        public void SetToken(string token)
        {
            // Quotes are doubled, so the token a'b is sent as 'a''b', and a null token binds an
            // empty string.
            string script = string.Format("exec sp_bindsession '{0}'", (token ?? string.Empty).Replace("'", "''"));
            SqlConn.ExecuteNonQuery(script);
        }


        public string ParseException(Exception exception)
        {
            if (exception is ExecutionFailureException && 
                exception.InnerException != null && 
                exception.InnerException is System.Data.SqlClient.SqlException)
            {
                return exception.InnerException.Message;
            }
            return null;
        }
        
    }
}
