// Stand-in for the SQL-DMO COM library (namespace SQLDMO): only the members SQLRunnerDMO calls,
// on the same SQLite-backed server folders as the SMO stand-in (SqliteServer). Failures come back
// as COMException, as from the COM library, with SQLite's exception inside.
using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using SqlServerStub;

namespace SQLDMO
{
    public enum SQLDMO_SVCSTATUS_TYPE { SQLDMOSvc_Unknown = 0, SQLDMOSvc_Running = 1, SQLDMOSvc_Stopped = 3 }

    public enum SQLDMO_EXEC_TYPE { SQLDMOExec_Default = 0 }

    public interface SQLServer2
    {
        bool LoginSecure { get; set; }
        string ApplicationName { get; set; }
        /// <summary>
        /// This stub gives the same fixed major version for every server, connected or not, whereas
        /// SQL-DMO reports the connected server's version.
        /// </summary>
        int VersionMajor { get; }
        SQLDMO_SVCSTATUS_TYPE Status { get; }
        Databases Databases { get; }
        void Connect(object serverName, object login, object password);
        void DisConnect();
        void Close();
    }

    public class SQLServer2Class : SQLServer2
    {
        private SqliteServer _server;

        public bool LoginSecure { get; set; }
        public string ApplicationName { get; set; }

        public int VersionMajor
        {
            get { return new Version(SqliteServer.Version).Major; }
        }

        public SQLDMO_SVCSTATUS_TYPE Status
        {
            // Here the status follows the connection: Stopped until Connect succeeds. SQL-DMO
            // reports the state of the server's service.
            get { return _server != null ? SQLDMO_SVCSTATUS_TYPE.SQLDMOSvc_Running : SQLDMO_SVCSTATUS_TYPE.SQLDMOSvc_Stopped; }
        }

        public Databases Databases
        {
            get { return new Databases(_server); }
        }

        /// <summary>
        /// The login and password are ignored here, unlike SQL-DMO, which authenticates with them
        /// when LoginSecure is false.
        /// </summary>
        public void Connect(object serverName, object login, object password)
        {
            var server = new SqliteServer((string)serverName);
            Run(() => { server.CheckServer(); return 0; });
            _server = server;
        }

        public void DisConnect()
        {
            if (_server != null) _server.Close();
        }

        public void Close()
        {
            DisConnect();
            _server = null;
        }

        internal static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Exception e) when (!(e is COMException))
            {
                throw new COMException(e.Message, e);
            }
        }
    }

    public class Databases : IEnumerable
    {
        private readonly SqliteServer _server;
        private readonly ArrayList _names;

        internal Databases(SqliteServer server)
        {
            _server = server;
            _names = new ArrayList(SQLServer2Class.Run(server.ListDatabases));
        }

        public int Count
        {
            get { return _names.Count; }
        }

        public Database2 Item(object index, object owner)
        {
            string name = (string)index;
            if (!_names.Contains(name))
                throw new COMException(string.Format("[SQL-DMO]The name '{0}' was not found in the Databases collection.", name));
            return new Database2(_server, name);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (string name in _names)
                yield return new Database2(_server, name);
        }
    }

    public interface _Database
    {
        void ExecuteImmediate(string command, SQLDMO_EXEC_TYPE executionType, object length);
        QueryResults ExecuteWithResults(string command, object length);
    }

    public class Database2 : _Database
    {
        private readonly SqliteServer _server;

        internal Database2(SqliteServer server, string name)
        {
            _server = server;
            Name = name;
        }

        public string Name { get; private set; }

        public void ExecuteImmediate(string command, SQLDMO_EXEC_TYPE executionType, object length)
        {
            // executionType is ignored in this stub, whereas SQL-DMO honours its execution
            // options.
            SQLServer2Class.Run(() => _server.Query(Name, command.Substring(0, (int)length)));
        }

        public QueryResults ExecuteWithResults(string command, object length)
        {
            return new QueryResults(SQLServer2Class.Run(() => _server.Query(Name, command.Substring(0, (int)length))));
        }
    }

    /// <summary>A result set; rows and columns count from 1.</summary>
    public class QueryResults
    {
        private readonly DataTable _table;

        internal QueryResults(DataTable table)
        {
            _table = table;
        }

        public int GetColumnLong(int row, int column)
        {
            return Convert.ToInt32(_table.Rows[row - 1][column - 1]);
        }

        public string GetColumnString(int row, int column)
        {
            return Convert.ToString(_table.Rows[row - 1][column - 1]);
        }
    }
}
