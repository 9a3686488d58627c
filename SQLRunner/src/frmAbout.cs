/*
 * Builds the About dialog in code: a label with the running assembly's version and the
 * release-month constant, and an OK button. The dialog has a fixed size and opens centred on its
 * owner.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SQLRunner.version;

namespace SqlRunner
{
	/// <summary>
	/// The About dialog: the version and the month of the release.
	/// </summary>
	public class frmAbout : Form
	{
		public frmAbout()
		{
			Text = "About SQL Server Runner";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 110);

			Label info = new Label();
			info.Text = string.Format("SQL Server Runner\r\nVersion {0}\r\n{1}",
				Assembly.GetExecutingAssembly().GetName().Version, VersionConstants.SQLRunnerMonthYear);
			info.SetBounds(12, 12, 296, 54);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(233, 74, 75, 26);
			// AcceptButton makes Enter press OK, which closes a modal dialog with DialogResult.OK.
			AcceptButton = ok;

			Controls.AddRange(new Control[] { info, ok });
		}
	}
}
