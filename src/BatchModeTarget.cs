/*
 * Modal dialog that collects batch sources: for kind 27 a host and port, and for every kind a list
 * of account and password pairs. The caller sets strMessageBoxCaption, calls ShowDialog, then
 * reads the public fields. Only an accepted OK sets iButtonPressed to 2, and Cancel leaves it at
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelneLix
{
	// Batch mode: the target server (host and port, for kind 27) and the source accounts with their
	// passwords, one "account password" pair a line. OK sets iButtonPressed to 2.
	public class BatchModeTarget : Form
	{
		public string strMessageBoxCaption = string.Empty;
		public int iButtonPressed = 0;
		public string strHost = string.Empty;
		public string strPortNo = string.Empty;
		public List<string> strSourceEmailID = new List<string>();
		public List<string> strSourcePwd = new List<string>();
		internal TextBox hostTextBox = new TextBox();
		internal TextBox portTextBox = new TextBox();
		internal TextBox accountsTextBox = new TextBox();
		internal Button okButton = new Button();

		public BatchModeTarget(int iKind)
		{
			Text = "Batch mode";
			ClientSize = new System.Drawing.Size(420, 300);
			Label hostLabel = new Label { Text = "Host", Left = 10, Top = 12, Width = 60 };
			hostTextBox.SetBounds(80, 10, 200, 20);
			Label portLabel = new Label { Text = "Port", Left = 290, Top = 12, Width = 40 };
			portTextBox.SetBounds(335, 10, 70, 20);
			// Host and port show only for kind 27. OnOkClick tests hostTextBox.Visible, so they
			// are required only then.
			hostLabel.Visible = hostTextBox.Visible = portLabel.Visible = portTextBox.Visible = iKind == 27;
			Label accountsLabel = new Label { Text = "Accounts (account password, one a line)", Left = 10, Top = 42, Width = 380 };
			accountsTextBox.Multiline = true;
			accountsTextBox.ScrollBars = ScrollBars.Vertical;
			accountsTextBox.SetBounds(10, 65, 395, 190);
			okButton.Text = "OK";
			okButton.SetBounds(240, 265, 80, 25);
			okButton.Click += OnOkClick;
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(325, 265, 80, 25);
			Controls.AddRange(new Control[] { hostLabel, hostTextBox, portLabel, portTextBox, accountsLabel, accountsTextBox, okButton, cancel });
			AcceptButton = okButton;
			CancelButton = cancel;
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			// Cleared first so that a rejected OK followed by a retry does not keep pairs from the
			// earlier attempt.
			strSourceEmailID.Clear();
			strSourcePwd.Clear();
			foreach (string line in accountsTextBox.Lines)
			{
				// Count 2 splits at the first space or tab only, so the password keeps its inner
				// spaces: "ann pw 1" gives account "ann" and password "pw 1". Blank or one-word
				// lines give fewer than two parts and are dropped.
				string[] parts = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 2)
				{
					strSourceEmailID.Add(parts[0]);
					// Trim removes any separator left at the start of the remainder. Both lists
					// grow together, so index i pairs an account with its password.
					strSourcePwd.Add(parts[1].Trim());
				}
			}
			if (strSourceEmailID.Count == 0 || (hostTextBox.Visible && (hostTextBox.Text.Trim().Length == 0 || portTextBox.Text.Trim().Length == 0)))
			{
				MessageBox.Show("Fill in every field.", strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Returning without setting DialogResult keeps the dialog open so the user can
				// correct the input.
				return;
			}
			strHost = hostTextBox.Text.Trim();
			strPortNo = portTextBox.Text.Trim();
			iButtonPressed = 2;
			// Setting DialogResult closes the modal dialog and ends ShowDialog.
			DialogResult = DialogResult.OK;
		}
	}
}
