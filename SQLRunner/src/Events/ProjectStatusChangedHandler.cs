using SqlRunner.UserInterfaceStatus;

namespace SqlRunner.Events
{
	/// <summary>
	/// Event to project status has changed
	/// </summary>
	public delegate void ProjectStatusChangedHandler(Status status);

}
