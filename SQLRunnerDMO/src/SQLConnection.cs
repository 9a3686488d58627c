/*
 * Wraps one SQL-DMO server object and the credentials used to connect it. OpenConnection first
 * calls Reset, which drops any earlier server and cached database and creates a new server object,
 * then connects and stores the server name, user and password. SQLDatabase.Clone later reads those
 * stored values to open a second connection. GetDatabase keeps a single SQLDatabase per
 * connection, and building one calls the internal Database method, which needs the server to
 * report itself as running.
 */
using System;
using System.Collections;
using SQLDMO;
using SQLServices.Repository;

namespace SQLRunnerDMO
{
  public sealed class SQLConnection : ISQLConnection, IDisposable
  {
    private SQLServer2 _sqlServer;
    private bool _loginSecure;
    private string _serverName;
    private string _userId;
    private string _password;
    private SQLDatabase _database;

    public bool LoginSecure 
    {
      get 
      {
        return _loginSecure;
      }
    }

    public string ServerName 
    {
      get 
      {
        return  _serverName ;
      }
    }

    public string UserId 
    {
      get 
      {
        return  _userId ;
      }
    }

    public string Password 
    {
      get 
      {
        return  _password;
      }
    }

    public int VersionMajor
    {
      get 
      {
        return _sqlServer.VersionMajor;
      }
    }

    public void OpenConnection (string serverName, string userId, string password, bool trusted) 
    {
      // Reset runs before anything else, so reconnecting on an existing instance also discards the
      // previously cached database.
      Reset();

      _sqlServer.LoginSecure = trusted;
      _loginSecure           = trusted;
      _sqlServer.ApplicationName = "SQLRunner";

      // The name and credentials are stored only after Connect returns, so a failed connect leaves
      // the earlier values in these fields.
      _sqlServer.Connect(serverName,userId,password);
      _serverName = serverName;
      _userId     = userId;
      _password   = password;
    }

    public ISQLDBConn GetDatabase(string databaseName)
    {
      if (_sqlServer == null)
      {
        throw new ApplicationException(
          "Connection to the SQL Server was not established, please call" +
          " the 'OpenConnection' method before this method is executed");
      }

      // Only one database is cached, and the name must match exactly; for example,
      // GetDatabase("a") then GetDatabase("b") replaces "a" with "b".
      if (_database != null && _database.DatabaseName.Equals(databaseName))
        return _database;

      _database = new SQLDatabase(this, databaseName);
      
      return _database;
    }

    /// <summary>
    /// Only returns a database that an earlier call with a name has created since the last connect.
    /// </summary>
    public ISQLDBConn GetDatabase()
    {
      if (_database != null)
        return _database;

      throw new ApplicationException(
        "Internal database has not been initialise, please use the overloaded method indicating the database name to retrieve");
    }

    public void Reset () 
    {
      Disconnect();
      _sqlServer = new SQLServer2Class();
    }

    public void Disconnect() 
    {
      // The null check makes repeated calls harmless, and clearing _database keeps a stale
      // database from outliving its server.
      if (_sqlServer != null) 
      {
        _sqlServer.DisConnect();
        _sqlServer.Close();
        _sqlServer = null;
        _database = null;
      }
    }

    internal _Database Database(string databaseName) 
    {
      _Database database;
      // The lookup is only attempted while the service status is running; any other status raises
      // InvalidOperationException instead.
      if (_sqlServer.Status == SQLDMO_SVCSTATUS_TYPE.SQLDMOSvc_Running) 
      {
        database = _sqlServer.Databases.Item(databaseName, _sqlServer.Databases);	
      }
      else
      {
        throw new InvalidOperationException ("SQL Server is not available");
      }

      return database;
    }

    public ArrayList ListOfDatabases()
    {
      // With no server object, for example after Disconnect, this returns null rather than an
      // empty list.
      if (_sqlServer == null)
        return null;

      ArrayList databases = new ArrayList(_sqlServer.Databases.Count);
      foreach(Database2 dmoDatabase in _sqlServer.Databases)
      { 
        databases.Add (dmoDatabase.Name);
      }
      
      return databases;
    }

    #region IDisposable Members
    public void Dispose()
    {
      // Unlike Disconnect, this closes the server only while its status is running, and it leaves
      // _database set.
      if (_sqlServer != null	&& _sqlServer.Status == SQLDMO_SVCSTATUS_TYPE.SQLDMOSvc_Running) 
      {
        _sqlServer.DisConnect();
        _sqlServer.Close();
        _sqlServer = null;
      }
    }
    #endregion
  }
}
