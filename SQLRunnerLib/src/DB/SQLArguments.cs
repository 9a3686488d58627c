namespace SQLRunnerLib.DB
{
	/// <summary>
	/// What the SQL editor is opened with: the server, database, login and script file.
	/// </summary>
	public class SQLArguments
	{
		public readonly string Server;
		public readonly string Database;
		public readonly string User;
		public readonly string Password;
		public readonly bool Trusted;
		public readonly string FileName;

		public SQLArguments(string server, string database, string user, string password, bool trusted, string fileName)
		{
			Server = server;
			Database = database;
			User = user;
			Password = password;
			Trusted = trusted;
			FileName = fileName;
		}
	}
}
