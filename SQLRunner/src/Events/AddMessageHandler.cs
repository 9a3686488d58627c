namespace SqlRunner.Events
{
	/// <summary>
	/// Event to add a message
	/// </summary>
	public delegate void AddMessageHandler(string format, params object[] args);
}
