using SQLLog4net.Log;
using SQLRunnerLib.Project;
using SQLRunnerLib.Runners;
using SQLRunnerSMO;
using SQLServices.Log;
using SQLServices.Repository;
using SQLServices.Runners;

namespace SQLRunnerLib.Services
{
	/// <summary>
	/// The services both programs share: one logger (event log and messages, log4net configured
	/// from the program's config file), the SMO connection and server finder, and the runner.
	/// </summary>
	public static class ServiceContainer
	{
		private static readonly Logger _logger;

		static ServiceContainer()
		{
			log4net.Config.XmlConfigurator.Configure();
			_logger = new Logger();
		}

		public static IMessageLogger Logger
		{
			get { return _logger; }
		}

		public static IEventLogger EventLogger
		{
			get { return _logger; }
		}

		public static readonly ISQLConnection SQLConnection = new SqlServerSmo();

		public static readonly ISQLServerFinder SQLServerFinder = new SQLRunnerSMO.Util();

		/// <summary>
		/// A runner of the project's scripts on the database opened on SQLConnection.
		/// </summary>
		public static IRunner CreateRunner(SQLProject project)
		{
			return new RunnerBase(project);
		}
	}
}
