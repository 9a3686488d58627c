using SqlRunner.UserInterfaceStatus;

namespace SqlRunner.Events
{
	/// <summary>
	/// Event to status has changed
	/// </summary>
	public delegate void AppStatusChangedHandler(Status status);

}
