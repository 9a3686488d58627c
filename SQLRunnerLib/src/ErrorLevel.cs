using System;

namespace SQLRunnerLib
{
	/// <summary>
	/// What the command line reports through its exit code: with Warning, a failed script or a
	/// run that could not start gives a non-zero exit code.
	/// </summary>
	[Flags]
	public enum ErrorLevel
	{
		None = 0,
		Warning = 1
	}
}
