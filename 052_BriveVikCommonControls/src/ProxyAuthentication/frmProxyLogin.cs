/*
 * Builds a fixed-size login dialog entirely in code: a two-column table of labelled user name,
 * password and domain boxes above a row of OK and Cancel buttons, with the user name box prefilled
 * from the stored name. OK, by click or by Enter through AcceptButton, runs btnOK_Click and closes
 * the dialog with DialogResult.OK. Cancel or Escape closes it without touching the proxy or the
 * stored name.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using BriveVik.Common.Web;

namespace BriveVik.Common.Controls.ProxyAuthentication
{
	/// <summary>
	/// Asks for the user name and password of the proxy server. On OK the credentials are given to
	/// the default proxy and the user name is kept under "Settings"/"ProxyUsername"; the password
	/// is not stored.
	/// </summary>
	public class frmProxyLogin : Form
	{
		private const string RegistryPath = "Settings";
		private const string RegistryUserName = "ProxyUsername";

		private readonly TextBox txtUserName;
		private readonly TextBox txtPassword;
		private readonly TextBox txtDomain;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public frmProxyLogin()
		{
			Text = "Proxy-Anmeldung";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(340, 150);

			// The first column sizes itself to the widest label and the second takes the remaining
			// width, so the text boxes stretch with the dialog.
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(10) };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

			txtUserName = new TextBox { Dock = DockStyle.Fill };
			txtPassword = new TextBox { Dock = DockStyle.Fill, UseSystemPasswordChar = true };
			txtDomain = new TextBox { Dock = DockStyle.Fill };
			table.Controls.Add(new Label { Text = "Benutzername:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			table.Controls.Add(txtUserName, 1, 0);
			table.Controls.Add(new Label { Text = "Kennwort:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			table.Controls.Add(txtPassword, 1, 1);
			table.Controls.Add(new Label { Text = "Domäne:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			table.Controls.Add(txtDomain, 1, 2);

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(6) };
			btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
			btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
			btnOK.Click += btnOK_Click;
			// With right-to-left flow the first control added sits at the right edge, so Cancel
			// ends up to the right of OK.
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOK);

			// The button row is added after the fill-docked table, so it is docked first and the
			// table takes only the space above it.
			Controls.Add(table);
			Controls.Add(buttons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			// A null read becomes an empty box rather than a null Text.
			txtUserName.Text = Registry.Registry.Default.ReadValue(RegistryPath, RegistryUserName, null) ?? string.Empty;
		}

		public string UserName
		{
			// Read live from the box, so after the dialog closes it returns whatever was typed,
			// even after Cancel.
			get { return txtUserName.Text; }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			IWebProxy proxy = Proxy.GetDefaultProxy();
			if (proxy != null)
			{
				// An empty user name falls back to the process's default credentials; otherwise
				// the typed name, password and domain are used, and an empty domain is passed on
				// as is.
				proxy.Credentials = string.IsNullOrEmpty(txtUserName.Text)
					? CredentialCache.DefaultCredentials
					: new NetworkCredential(txtUserName.Text, txtPassword.Text, txtDomain.Text);
			}
			// Written even when no proxy was found and even when empty, so clearing the box also
			// clears the name offered next time.
			Registry.Registry.Default.WriteValue(RegistryPath, RegistryUserName, txtUserName.Text);
		}
	}
}
