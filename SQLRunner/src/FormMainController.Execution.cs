using SQLRunnerLib.Services;
using SQLServices.Runners;
using SQLServices.Runners.Events;

namespace SqlRunner
{
	public partial class FormMainController
	{
		/// <summary>
		/// Runs on the runner's thread when a run ends or is cancelled: the window goes back to
		/// the database-selected state and its previous project status, and the status bar says
		/// how the run ended.
		/// </summary>
		private void OnExecutionFinished(object sender, ExecutionFinishedEventArgs e)
		{
			UnHookEvents((IRunner)sender);
			string message = e.WasCancelled ? "Script execution was cancelled" : "Script execution has finished";
			ServiceContainer.Logger.LogMessage(message);
			FormInstance.BeginInvoke(appStatusChanged, new object[] {UserInterfaceStatus.Status.DBSelected});
			FormInstance.BeginInvoke(projectStatusChanged, new object[] {FormInstance.PrevFolderStatus});
			FormInstance.BeginInvoke(addMessageEvent, new object[] {message, new object[0]});
		}
	}
}
