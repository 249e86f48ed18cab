/*
 * Wizard page that collects the local SQL Server Express instance and the sign-in settings for a
 * file-based Express provider. Activate copies the provider's values into the controls, using the
 * default instance name when none is stored. It then sets the enabled state of the credential
 * boxes and validates the page. The ValidatingPage handler allows Next only while the instance box
 * is not empty. On Next the four values are written back to the provider, unless the move was
 * already cancelled or no provider is set. Provider has to be assigned before Activate, otherwise
 * the controls keep whatever they already show.
 */
namespace BriveVik.Data.Providers.SQLServerDataProvider.SQLServerExpress
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Second page of the SQL Server Express file wizard: the local Express instance that attaches
	/// the file, and how to sign in. The values go to the provider when the user moves on.
	/// </summary>
	public class SQLServerExpressFileBasedProviderPage2 : BriveVik.Common.Controls.Wizard.WizardPage
	{
		private readonly TextBox txtInstance = new TextBox();
		private readonly CheckBox chkWindowsAuthentication = new CheckBox();
		private readonly TextBox txtUserName = new TextBox();
		private readonly TextBox txtPassword = new TextBox();

		public SQLServerExpressFileBasedProviderPage2()
		{
			CaptionXamlImageDefinition = Properties.Resources.SQLDB;

			var layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			txtInstance.Dock = DockStyle.Fill;
			txtUserName.Dock = DockStyle.Fill;
			txtPassword.Dock = DockStyle.Fill;
			txtPassword.UseSystemPasswordChar = true;
			chkWindowsAuthentication.Text = "Windows-Authentifizierung";
			chkWindowsAuthentication.AutoSize = true;
			// Greys out the user name and password whenever Windows authentication is checked;
			// their text stays in the boxes.
			chkWindowsAuthentication.CheckedChanged += (s, e) => UpdateCredentialFields();
			// Re-validates on every edit of the instance name, which is the only field that
			// decides CanNext.
			txtInstance.TextChanged += (s, e) => ValidatePage(false);

			layout.Controls.Add(new Label { Text = "Instanz", AutoSize = true }, 0, 0);
			layout.Controls.Add(txtInstance, 1, 0);
			layout.Controls.Add(chkWindowsAuthentication, 1, 1);
			layout.Controls.Add(new Label { Text = "Benutzername", AutoSize = true }, 0, 2);
			layout.Controls.Add(txtUserName, 1, 2);
			layout.Controls.Add(new Label { Text = "Kennwort", AutoSize = true }, 0, 3);
			layout.Controls.Add(txtPassword, 1, 3);
			Controls.Add(layout);

			ValidatingPage += SQLServerExpressFileBasedProviderPage2_ValidatingPage;
			NextPressed += SQLServerExpressFileBasedProviderPage2_NextPressed;
		}

		internal SQLServerExpressFileBasedProvider Provider { get; set; }

		private void UpdateCredentialFields()
		{
			txtUserName.Enabled = !chkWindowsAuthentication.Checked;
			txtPassword.Enabled = !chkWindowsAuthentication.Checked;
		}

		public override void Activate()
		{
			if (Provider != null)
			{
				// A provider without an instance name gets the default name, so a first visit
				// starts prefilled and Next is enabled.
				txtInstance.Text = Provider.SQLExpressInstanceName ?? SQLServerExpressFileBasedProvider.SQLExpressDefaultInstanceName;
				chkWindowsAuthentication.Checked = Provider.UseWindowsAuthentication;
				txtUserName.Text = Provider.UserName;
				txtPassword.Text = Provider.UserPassword;
			}
			// Runs even without a provider, so the credential boxes always match the check box.
			UpdateCredentialFields();
			base.Activate();
			// Validates after the base activation so CanNext reflects the instance name just
			// loaded.
			ValidatePage(false);
		}

		private void SQLServerExpressFileBasedProviderPage2_ValidatingPage(object sender, CancelEventArgs e)
		{
			// Only null or empty text blocks Next; a name made of spaces counts as entered.
			CanNext = !string.IsNullOrEmpty(txtInstance.Text);
		}

		private void SQLServerExpressFileBasedProviderPage2_NextPressed(object sender, CancelEventArgs e)
		{
			// An earlier handler may have cancelled the move; the provider then keeps its old
			// values.
			if (e.Cancel || Provider == null)
				return;
			Provider.SQLExpressInstanceName = txtInstance.Text;
			Provider.UseWindowsAuthentication = chkWindowsAuthentication.Checked;
			// Credentials are copied even while Windows authentication is checked.
			Provider.UserName = txtUserName.Text;
			Provider.UserPassword = txtPassword.Text;
		}
	}
}
