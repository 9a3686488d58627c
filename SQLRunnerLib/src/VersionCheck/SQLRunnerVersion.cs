namespace SQLRunnerLib.VersionCheck
{
	/// <summary>
	/// The version document: the newest version, where to get it and the text of its link.
	/// It is read as this class's XML.
	/// </summary>
	public class SQLRunnerVersion
	{
		public AppVersion Version;
		public string MsiUrl;
		public string LinkText;
	}
}
