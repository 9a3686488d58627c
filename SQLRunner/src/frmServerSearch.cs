/*
 * Builds a fixed dialog in code that lists the given server names and preselects the first one.
 * The caller reads the chosen name from Server after the dialog returns DialogResult.OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SQLRunner
{
	/// <summary>
	/// Lists the servers the server finder found; Server is the one picked.
	/// </summary>
	public class frmServerSearch : Form
	{
		private readonly ListBox lstServers = new ListBox();

		public frmServerSearch(List<string> servers)
		{
			Text = "SQL Servers found";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 230);

			lstServers.SetBounds(12, 12, 276, 170);
			lstServers.Items.AddRange(servers.ToArray());
			// An empty list leaves nothing selected.
			if (lstServers.Items.Count > 0) lstServers.SelectedIndex = 0;

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(132, 192, 75, 26);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(213, 192, 75, 26);
			AcceptButton = ok;
			CancelButton = cancel;

			Controls.AddRange(new Control[] { lstServers, ok, cancel });
		}

		public string Server
		{
			// SelectedItem is null when nothing is selected, so Server then gives null even after
			// OK.
			get { return lstServers.SelectedItem as string; }
		}
	}
}
