using System.Collections;
using System.Windows.Forms;

namespace SqlRunner.Readers
{
	/// <summary>
	/// Objects that implement this interface are used to read dragged folders.
	/// </summary>
	public interface IFolderReader
	{
		/// <summary>
		/// Implementations return the dragged folders as DirectoryInfo items.
		/// </summary>
		ArrayList ReadFolders(DragEventArgs e);
	}
}
