using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace SqlRunner.Readers
{
	/// <summary>
	/// Summary description for FileReader.
	/// </summary>
	public class FileReader : SqlRunner.Readers.IFolderReader
	{
		public FileReader()
		{

		}

		/// <summary>
		/// Returns an empty list when the drop holds no file list; it never returns null.
		/// </summary>
		public ArrayList ReadFolders(System.Windows.Forms.DragEventArgs e)
		{
			Trace.WriteLine("FileReader - Reading dragged object");
            
			//create new array list
			ArrayList alFolders = new ArrayList();

			//get dragged object
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				//get all the folders within the dragged object
				string[] objects = (string[])e.Data.GetData(DataFormats.FileDrop);
	
				//read all the objects
				for(int index = 0; index < objects.Length; index++)
				{
					//check if it's a folder
					DirectoryInfo folder = new DirectoryInfo(objects[index]);
					// Dropped files fail the folder check and are skipped, so only directories are
					// returned.
					if(folder.Exists)
					{
						//add to list
						alFolders.Add(folder);
					}
					else
					{
						Trace.WriteLine(string.Format("{0} could not found",objects[index]));
					}
				}
			}

			//return the folders found
			return alFolders;
		}
	}
}
