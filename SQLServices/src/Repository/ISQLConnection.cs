/*
 * Describes a server-level SQL connection that is opened with a server name and credentials, then
 * hands out per-database connections and lists the databases.
 */
using System.Collections;

namespace SQLServices.Repository {
	public interface ISQLConnection {
		void        OpenConnection (string serverName, string userId, string password, bool trusted);

		ISQLDBConn  GetDatabase(string databaseName);
		ISQLDBConn  GetDatabase();
		void        Reset();
		void        Disconnect();
		ArrayList   ListOfDatabases();

		bool		LoginSecure { get; }
		string		ServerName	{ get; }
		string		UserId      { get; }
		string		Password    { get; }
		int			VersionMajor { get; }
	}
}
