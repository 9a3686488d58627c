using System;
using SQLRunnerLib.Services;
using SQLServices.Runners;

namespace SQLRunnerLib.Util
{
	/// <summary>
	/// Runs the command line's project: connects, opens the database, runs the scripts in the
	/// chosen mode and prints each result and the totals.
	/// </summary>
	public class LineController
	{
		/// <summary>
		/// Returns 0 when every script ran clean, 1 when a script failed or the run could not
		/// start.
		/// </summary>
		public int start(LineParser lineParser)
		{
			if (lineParser.Error != null)
			{
				Console.WriteLine(lineParser.Error);
				return 1;
			}
			if (!lineParser.IsProjectAvailable || lineParser.Server == null || lineParser.Database == null)
			{
				Console.WriteLine("A project file, a server and a database are needed. " + LineParser.Usage);
				return 1;
			}
			try
			{
				ServiceContainer.SQLConnection.OpenConnection(lineParser.Server, lineParser.User, lineParser.Password, lineParser.Trusted);
				if (!ServiceContainer.SQLConnection.ListOfDatabases().Contains(lineParser.Database))
				{
					Console.WriteLine("The database {0} does not exist on server {1}.", lineParser.Database, lineParser.Server);
					return 1;
				}
				ServiceContainer.SQLConnection.GetDatabase(lineParser.Database);
			}
			catch (Exception e)
			{
				Console.WriteLine("Could not connect to server {0}: {1}", lineParser.Server, e.GetBaseException().Message);
				return 1;
			}

			IRunner runner = ServiceContainer.CreateRunner(lineParser.Project);
			runner.ConnectionMgrType = lineParser.ConnectionMgrType;
			runner.ProgressMsgCreated += (sender, e) => Console.WriteLine(e.Message);
			runner.ScriptExecuted += (sender, e) =>
			{
				ServiceContainer.EventLogger.AddOk(e.FileName);
				Console.WriteLine("OK     {0}", e.FileName);
			};
			runner.ScriptExecError += (sender, e) =>
			{
				ServiceContainer.EventLogger.AddError(e.FileName, e.ErrorMsg);
				Console.WriteLine("ERROR  {0}: {1}", e.FileName, e.ErrorMsg);
			};
			ServiceContainer.EventLogger.Reset();
			runner.RunScripts();
			int errors = ServiceContainer.EventLogger.TotalErrors();
			Console.WriteLine("Scripts: {0}, Errors: {1}", ServiceContainer.EventLogger.TotalScripts(), errors);
			ServiceContainer.SQLConnection.Disconnect();
			return errors > 0 ? 1 : 0;
		}
	}
}
