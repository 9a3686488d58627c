namespace SqlRunner.Events
{
	/// <summary>
	/// Summary description for ErrorScriptHandler.
	/// </summary>
	public delegate void ErrorScriptHandler();
}
