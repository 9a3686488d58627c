namespace SQLRunnerLib.DB
{
	/// <summary>
	/// The SQL Server query tool for a server's major version, and its command line: Query
	/// Analyzer up to SQL Server 2000 (8), Management Studio 2005 (9), then Management Studio.
	/// </summary>
	public class SQLUtil
	{
		public string SqlApplicationFactory(int version)
		{
			if (version <= 8) return "isqlw.exe";
			if (version == 9) return "sqlwb.exe";
			return "ssms.exe";
		}

		public string SqlArgumentFactory(int version, SQLArguments arguments)
		{
			string login = arguments.Trusted
				? "-E"
				: string.Format("-U \"{0}\" -P \"{1}\"", arguments.User, arguments.Password);
			string args = string.Format("-S \"{0}\" -d \"{1}\" {2} ", arguments.Server, arguments.Database, login);
			if (version <= 8) return args + string.Format("-f \"{0}\"", arguments.FileName);
			if (version == 9) return args + string.Format("\"{0}\"", arguments.FileName);
			return args + string.Format("-nosplash \"{0}\"", arguments.FileName);
		}
	}
}
