using SQLServices.Log;

namespace SqlRunner.Events
{
	/// <summary>
	/// AddLog Event delegate
	/// </summary>
	public delegate void AddLogEventHandler(IItemLog itemLog);
}
