using System;
using System.Drawing;
using System.Windows.Forms;

namespace SqlRunner
{
	/// <summary>
	/// The splash shown on its own thread while the main window starts; closed through KillMe.
	/// </summary>
	public class frmSplash : Form
	{
		public frmSplash(FormMain mainForm)
		{
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 90);
			Text = "SQL Server Runner";

			Label title = new Label();
			title.Text = "SQL Server Runner\r\nLoading, please wait ...";
			title.TextAlign = ContentAlignment.MiddleCenter;
			title.Dock = DockStyle.Fill;
			Controls.Add(title);
		}

		public void KillMe(object sender, EventArgs e)
		{
			Close();
		}
	}
}
