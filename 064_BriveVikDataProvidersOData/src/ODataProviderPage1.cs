/*
 * Shows the service address and sign-in fields, fills them from Provider when the page is
 * activated and writes them back when Next or Finish is pressed. Editing the address revalidates
 * the page, and the Windows sign-in box enables or disables the credential fields. Next needs an
 * absolute address, and Finish stays off on this page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Data.Providers.OData.Properties;

namespace BriveVik.Data.Providers.OData
{
	/// <summary>
	/// First page of the OData wizard: the service address and how to sign in. The values go to
	/// the provider when the user moves on.
	/// </summary>
	public class ODataProviderPage1 : BriveVik.Common.Controls.Wizard.WizardPage
	{
		private readonly TextBox txtUrl = new TextBox();
		private readonly CheckBox chkWindowsAuthentication = new CheckBox();
		private readonly TextBox txtUsername = new TextBox();
		private readonly TextBox txtPassword = new TextBox();
		/// <summary>
		/// These labels are fields, unlike the address label, so UpdateCredentialFields can grey
		/// them out together with their text boxes.
		/// </summary>
		private readonly Label lblUsername = new Label();
		private readonly Label lblPassword = new Label();

		public ODataProviderPage1()
		{
			InitializeComponent();
			CaptionXamlImageDefinition = Resources.OData1;
		}

		public ODataProvider Provider { get; set; }

		private void InitializeComponent()
		{
			var layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

			txtUrl.Dock = DockStyle.Fill;
			txtUrl.TextChanged += (s, e) => ValidatePage(false);
			chkWindowsAuthentication.Text = Resources.WindowsAuthenfication;
			chkWindowsAuthentication.AutoSize = true;
			chkWindowsAuthentication.CheckedChanged += (s, e) => UpdateCredentialFields();
			lblUsername.Text = Resources.Username;
			lblUsername.AutoSize = true;
			txtUsername.Dock = DockStyle.Fill;
			lblPassword.Text = Resources.Password;
			lblPassword.AutoSize = true;
			txtPassword.Dock = DockStyle.Fill;
			txtPassword.UseSystemPasswordChar = true;

			layout.Controls.Add(new Label { Text = Resources.Url, AutoSize = true }, 0, 0);
			layout.Controls.Add(txtUrl, 1, 0);
			layout.Controls.Add(chkWindowsAuthentication, 1, 1);
			layout.Controls.Add(lblUsername, 0, 2);
			layout.Controls.Add(txtUsername, 1, 2);
			layout.Controls.Add(lblPassword, 0, 3);
			layout.Controls.Add(txtPassword, 1, 3);
			Controls.Add(layout);

			ValidatingPage += ODataProviderPage1_ValidatingPage;
			NextPressed += ODataProviderPage1_NextPressed;
			FinishPressed += ODataProviderPage1_NextPressed;
		}

		private void UpdateCredentialFields()
		{
			bool own = !chkWindowsAuthentication.Checked;
			txtUsername.Enabled = own;
			txtPassword.Enabled = own;
			lblUsername.Enabled = own;
			lblPassword.Enabled = own;
		}

		public override void Activate()
		{
			if (Provider != null)
			{
				txtUrl.Text = Provider.Url;
				// Setting Checked to the value it already has raises no CheckedChanged, so the
				// explicit UpdateCredentialFields call below is still needed.
				chkWindowsAuthentication.Checked = Provider.UseWindowsAuthentication;
				txtUsername.Text = Provider.Username;
				txtPassword.Text = Provider.Password;
			}
			UpdateCredentialFields();
			base.Activate();
			ValidatePage(false);
		}

		private void ODataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
		{
			Uri uri;
			CanNext = Uri.TryCreate(txtUrl.Text, UriKind.Absolute, out uri);
			CanFinish = false;
		}

		private void ODataProviderPage1_NextPressed(object sender, CancelEventArgs e)
		{
			// A handler that already cancelled the step keeps the provider unchanged. The
			// credentials are copied even when Windows sign-in is checked.
			if (e.Cancel || Provider == null)
				return;
			Provider.Url = txtUrl.Text;
			Provider.UseWindowsAuthentication = chkWindowsAuthentication.Checked;
			Provider.Username = txtUsername.Text;
			Provider.Password = txtPassword.Text;
		}
	}
}
