/*
 * Builds a notice dialog in code that names the newer version and offers a link and an OK button.
 * The URL is kept in _url because the link's click handler needs it after the constructor has
 * returned.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SQLRunnerLib.GUI
{
	/// <summary>
	/// Says that a newer version is out and links to where it can be had.
	/// </summary>
	public class frmCheckNewVersion : Form
	{
		private readonly string _url;

		public frmCheckNewVersion(string url, Version version, string linkText)
		{
			_url = url;
			Text = "SQL Server Runner - New version";
			ClientSize = new Size(380, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			Label message = new Label();
			message.Text = string.Format("Version {0} of SQL Server Runner is out.", version);
			message.SetBounds(12, 12, 356, 24);

			LinkLabel link = new LinkLabel();
			// A null or empty link text falls back to showing the raw URL.
			link.Text = string.IsNullOrEmpty(linkText) ? url : linkText;
			link.SetBounds(12, 44, 356, 24);
			link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(293, 92, 75, 26);
			// Close also shuts the form when it is shown modeless, where DialogResult alone does
			// not close it.
			ok.Click += delegate { Close(); };
			AcceptButton = ok;

			Controls.AddRange(new Control[] { message, link, ok });
		}

		private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Passing a URL to Process.Start hands it to the shell's default handler. Any
				// failure is shown in a message box owned by this dialog instead of leaving the
				// click handler.
				Process.Start(_url);
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, string.Format("{0} could not be opened: {1}", _url, exc.Message));
			}
		}
	}
}
