using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace SqlRunner.Readers
{
	/// <summary>
	/// Summary description for CsvReader.
	/// </summary>
	public class CsvReader : IFolderReader
	{
		public CsvReader()
		{

		}

		/// <summary>
		/// Each line of the dragged text is taken whole as one folder path, and the line is not
		/// split on commas.
		/// </summary>
		public ArrayList ReadFolders(System.Windows.Forms.DragEventArgs e)
		{
			Trace.WriteLine("CSVReader - Reading dragged object");
			
			//create new array list
			ArrayList alFolders = new ArrayList();

			//get dragged object

			if(e.Data.GetDataPresent(DataFormats.CommaSeparatedValue))
			{
			
				//conver the dragged stream to a streamreader object
				StreamReader stream = new StreamReader((MemoryStream) e.Data.GetData(DataFormats.CommaSeparatedValue));
				
				//read a line in the stream
				string line = stream.ReadLine();
				
				//read all lines from the stream
				while (line != null)
				{
					// The try is per line, so one bad path is logged and skipped without stopping
					// the lines after it.
					try
					{
						//get the directory info for the folder in the current line
						DirectoryInfo folder = new DirectoryInfo(line);

						//check if this directory exists
						if(folder.Exists)
						{
							//add it to the array list
							alFolders.Add(folder);
						}
						else
						{
							// Paths that do not exist are logged and left out, so the result holds
							// only existing folders.
							Trace.WriteLine(string.Format("{0} could not be found",line));
						}
					}
					catch(Exception ex)
					{
						Trace.WriteLine(string.Format("Error when reading CSV data: {0}", ex.ToString()));
					}

					//read next
					line = stream.ReadLine(); 
				}

				//close the streamreader
				stream.Close();
			}

			//return the folders found
			return alFolders;
		}
	}
}
