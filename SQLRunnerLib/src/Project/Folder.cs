using System.Collections;
using System.Xml.Serialization;

namespace SQLRunnerLib.Project
{
	/// <summary>
	/// A folder of a project; Folders holds its subfolders, captured when the project was built.
	/// </summary>
	public class Folder
	{
		public string Path = "";
		public bool IncludeAllFiles;
		public bool IncludeAllSubFolders;

		[XmlArrayItem(typeof(Folder))]
		public ArrayList Folders = new ArrayList();
	}
}
