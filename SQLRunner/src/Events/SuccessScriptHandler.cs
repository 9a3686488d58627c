namespace SqlRunner.Events
{
	/// <summary>
	/// Summary description for SuccessScriptHandler.
	/// </summary>
	public delegate void SuccessScriptHandler();
}
