using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SQLRunnerLib.Project
{
	/// <summary>
	/// A list of script folders and the file extensions to run, saved as XML (*.sqlrunner).
	/// </summary>
	public class SQLProject
	{
		[XmlArrayItem(typeof(Folder))]
		public ArrayList Folders = new ArrayList();

		[XmlArrayItem(typeof(string))]
		public ArrayList Extensions = new ArrayList();

		private string _fileFullPath = "";

		/// <summary>
		/// The file the project was read from or last saved to; "" for a new project.
		/// </summary>
		public string FileFullPath()
		{
			return _fileFullPath;
		}

		/// <summary>
		/// The project's folders in run order: each folder, then, when it includes its
		/// subfolders, each subfolder (in name order) with its own subfolders.
		/// </summary>
		public IEnumerable<Folder> FoldersInRunOrder()
		{
			return Folders.Cast<Folder>().SelectMany(Expand);
		}

		private static IEnumerable<Folder> Expand(Folder folder)
		{
			IEnumerable<Folder> result = new[] { folder };
			if (folder.IncludeAllSubFolders)
			{
				result = result.Concat(folder.Folders.Cast<Folder>()
					.OrderBy(f => f.Path, StringComparer.OrdinalIgnoreCase).SelectMany(Expand));
			}
			return result;
		}

		/// <summary>
		/// The folder's own files whose extension is one of the project's, in name order.
		/// </summary>
		public List<FileInfo> ScriptsIn(Folder folder)
		{
			DirectoryInfo dir = new DirectoryInfo(folder.Path);
			if (!dir.Exists) return new List<FileInfo>();
			return dir.GetFiles()
				.Where(f => Extensions.Cast<string>().Any(e => string.Equals(f.Extension.TrimStart('.'), e, StringComparison.OrdinalIgnoreCase)))
				.OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToList();
		}

		/// <summary>
		/// Every script of the project, in run order.
		/// </summary>
		public static ArrayList FilesInProject(SQLProject project)
		{
			return new ArrayList(project.FoldersInRunOrder().SelectMany(project.ScriptsIn).ToArray());
		}

		public static SQLProject Deserialize(string fileName)
		{
			XmlSerializer ser = new XmlSerializer(typeof(SQLProject));
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				SQLProject project = (SQLProject)ser.Deserialize(fs);
				project._fileFullPath = Path.GetFullPath(fileName);
				return project;
			}
		}

		public void Serialize(string fileName)
		{
			XmlSerializer ser = new XmlSerializer(typeof(SQLProject));
			using (FileStream fs = new FileStream(fileName, FileMode.Create))
			{
				ser.Serialize(fs, this);
			}
			_fileFullPath = Path.GetFullPath(fileName);
		}
	}
}
