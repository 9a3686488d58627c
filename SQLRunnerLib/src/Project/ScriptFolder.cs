using System.IO;

namespace SQLRunnerLib.Project
{
	/// <summary>
	/// A folder picked in the window, with whether its subfolders are included.
	/// </summary>
	public class ScriptFolder
	{
		private readonly DirectoryInfo _directory;
		private readonly bool _includeSubFolders;

		public ScriptFolder(DirectoryInfo directory, bool includeSubFolders)
		{
			_directory = directory;
			_includeSubFolders = includeSubFolders;
		}

		public DirectoryInfo Directory
		{
			get { return _directory; }
		}

		public bool IncludeSubFolders
		{
			get { return _includeSubFolders; }
		}
	}
}
