/*
 * Runs scripts and session queries against one SQL-DMO database taken from an SQLConnection. The
 * database object is fetched once in the constructor, so the connection must already be open with
 * the server running. Clone opens an independent connection using the stored credentials. GetToken
 * and SetToken use sp_getbindtoken and sp_bindsession so that such separate sessions can share one
 * transaction.
 */
using System;

using SQLDMO;

using SQLServices.Repository;

namespace SQLRunnerDMO
{
  public sealed class SQLDatabase : ISQLDBConn
  {
    private readonly _Database  _dmoDatabase;
    private readonly SQLConnection _sqlConnection;
    private readonly string _databaseName;

    public SQLDatabase(SQLConnection sqlConnection, string databaseName)
    {
      _sqlConnection     = sqlConnection;
      _databaseName      = databaseName;
      _dmoDatabase       = _sqlConnection.Database(_databaseName);
    }

    #region ISQLDBConn Members

    public string DatabaseName
    {
      get
      {
        return _databaseName;
      }
    }

    public ISQLConnection SQLConnection
    {
      get
      {
        return _sqlConnection;
      }
    }

    public ISQLDBConn Clone()
    {
      SQLConnection dbConn = new SQLConnection();
      // The clone reuses the same server, user, password and login mode on a new connection, so it
      // gets its own session rather than sharing the original one.
      dbConn.OpenConnection(
        _sqlConnection.ServerName, _sqlConnection.UserId, 
        _sqlConnection.Password , _sqlConnection.LoginSecure);

      return new SQLDatabase(dbConn, _databaseName);
    }

    public void Execute(string sqlScript)
    {
      // The whole script is sent as one batch, with its full character count passed as the length.
      _dmoDatabase.ExecuteImmediate(sqlScript, SQLDMO_EXEC_TYPE.SQLDMOExec_Default, sqlScript.Length);
    }

    // Get @@Trancount
    public long GetTranCount()
    {
      const string sqlTranCount = "SELECT @@TranCount";

      QueryResults qr = 
        _dmoDatabase.ExecuteWithResults(sqlTranCount, sqlTranCount.Length);

      // A missing result maps to -1, which cannot be confused with a real transaction count of
      // zero or more.
      if (qr == null)
        return -1;

      // Result indexes are 1-based, so this reads the first column of the first row.
      return qr.GetColumnLong(1, 1);
    }

    public string GetToken()
    {
      const string getToken = "DECLARE @token varchar(255) " +
        "exec sp_getbindtoken @token output Select @token token"; 

      QueryResults qr = 
        _dmoDatabase.ExecuteWithResults(getToken, getToken.Length);

      if (qr == null)
        return null;

      return qr.GetColumnString(1, 1);
    }

    public void SetToken(string token)
    {
      // Doubling single quotes keeps the token inside the SQL string literal; for example, a'b
      // becomes 'a''b'. A null token formats as an empty literal.
      string escapedToken = token == null ? null : token.Replace("'", "''");
      string setToken = string.Format("exec sp_bindsession '{0}'", escapedToken);

      _dmoDatabase.ExecuteImmediate(setToken, SQLDMO_EXEC_TYPE.SQLDMOExec_Default, setToken.Length);
    }

    /// <summary>
    /// Returns the server's message only for failures raised by SQL-DMO (COM errors); otherwise
    /// null.
    /// </summary>
    public string ParseException(Exception exception)
    {
      if (exception is System.Runtime.InteropServices.COMException)
      {
        return exception.Message;
      }
      return null;
    }

    #endregion
  }
}
