/*
 * Parses the arguments in one pass and then loads the named project file. Fail keeps only the
 * first error, and parsing goes on after it. Callers check Error before they use the other fields.
 */
using System;
using System.IO;
using SQLRunnerLib.Project;
using SQLServices.TransMgr;

namespace SQLRunnerLib.Util
{
	/// <summary>
	/// Reads a command line: a bare argument is the project file; options are -name:value
	/// (-server, -database, -user, -password, -mode, -errorlevel). Without -user the login is
	/// trusted.
	/// </summary>
	public class LineParser
	{
		public const string Usage =
			"Usage: SQLRunnerCommand.exe project.sqlrunner -server:NAME -database:NAME [-user:NAME -password:PWD] " +
			"[-mode:Optimistic|Pessimistic|Strict|CommitTransaction|RollbackTransaction] [-errorlevel:Warning]";

		public SQLProject Project;
		public string ProjectFile;
		public string Server;
		public string Database;
		public string User;
		public string Password = "";
		public ConnectionMgrType ConnectionMgrType = ConnectionMgrType.PessimisticConnMgr;
		public ErrorLevel ErrorLevel = ErrorLevel.None;

		/// <summary>
		/// The first problem found in the arguments or the project file, or null.
		/// </summary>
		public string Error;

		public LineParser(string[] args)
		{
			foreach (string arg in args)
			{
				int colon = arg.IndexOf(':');
				if (!arg.StartsWith("-"))
				{
					// A later bare argument replaces an earlier one, so only the last project file
					// counts.
					ProjectFile = arg;
				}
				else if (colon < 0)
				{
					Fail("Option {0} has no value. {1}", arg, Usage);
				}
				else
				{
					// Option names are matched without regard to case. The value is everything
					// after the first colon, so -server:host:1433 gives the name "server" and the
					// value "host:1433".
					SetOption(arg.Substring(1, colon - 1).ToLowerInvariant(), arg.Substring(colon + 1));
				}
			}
			// A missing project argument is not an error here; the caller finds it through
			// IsProjectAvailable.
			if (ProjectFile == null) return;
			if (!File.Exists(ProjectFile))
			{
				Fail("The project file {0} does not exist.", ProjectFile);
				return;
			}
			try
			{
				Project = SQLProject.Deserialize(ProjectFile);
			}
			catch (Exception e)
			{
				Fail("The project file {0} could not be read: {1}", ProjectFile, e.GetBaseException().Message);
			}
		}

		public bool IsProjectAvailable
		{
			get { return Project != null; }
		}

		public bool Trusted
		{
			// An empty -user: value also counts as a trusted login.
			get { return string.IsNullOrEmpty(User); }
		}

		private void SetOption(string name, string value)
		{
			switch (name)
			{
				case "server": Server = value; break;
				case "database": Database = value; break;
				case "user": User = value; break;
				case "password": Password = value; break;
				case "mode":
					ConnectionMgrType mode;
					// "ConnMgr" is appended to the value, so -mode:strict matches StrictConnMgr.
					// IsDefined rejects numeric text such as "99", which TryParse accepts.
					if (Enum.TryParse(value + "ConnMgr", true, out mode) && Enum.IsDefined(typeof(ConnectionMgrType), mode))
						ConnectionMgrType = mode;
					else
						Fail("Unknown mode {0}. {1}", value, Usage);
					break;
				case "errorlevel":
					ErrorLevel level;
					if (Enum.TryParse(value, true, out level))
						ErrorLevel = level;
					else
						Fail("Unknown error level {0}. {1}", value, Usage);
					break;
				default:
					Fail("Unknown option -{0}. {1}", name, Usage);
					break;
			}
		}

		private void Fail(string format, params object[] args)
		{
			if (Error == null) Error = string.Format(format, args);
		}
	}
}
