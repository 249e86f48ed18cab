using System;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.WinApi
{
	/// <summary>
	/// Stores and asks for logins (user name, password, domain) under a target name, e.g. a
	/// proxy host or a server. The entries are kept in the user's settings store
	/// (BriveVik.Common.Registry); the password is protected for the current user (DPAPI).
	/// </summary>
	public static class CredentialManager
	{
		public enum CredentialType
		{
			Generic = 1,
		}

		private const string CredentialsPath = "Credentials";

		private static BriveVik.Common.Registry.Registry Store
		{
			get { return BriveVik.Common.Registry.Registry.VersionIndependent; }
		}

		private static string GetPath(string target, CredentialType type)
		{
			// The target becomes one key below Credentials\<type>; a backslash in it would open
			// further levels.
			return CredentialsPath + @"\" + type + @"\" + target.Replace('\\', '/');
		}

		/// <summary>
		/// The login saved for the target, or null when none is saved.
		/// </summary>
		public static NetworkCredential GetCredentials(string target, CredentialType type)
		{
			if (string.IsNullOrEmpty(target))
			{
				return null;
			}

			string path = GetPath(target, type);
			string userName = Store.ReadValue(path, "UserName", (string)null);
			if (userName == null)
			{
				return null;
			}

			string domain = Store.ReadValue(path, "Domain", "");
			string password = UnprotectPassword(Store.ReadValue(path, "Password", ""));
			return new NetworkCredential(userName, password, domain);
		}

		/// <summary>
		/// Saves the login under the target as a generic credential, replacing an earlier one.
		/// </summary>
		public static void SaveCredentials(string target, NetworkCredential credential)
		{
			if (string.IsNullOrEmpty(target))
			{
				throw new ArgumentNullException(nameof(target));
			}
			if (credential == null)
			{
				throw new ArgumentNullException(nameof(credential));
			}

			string path = GetPath(target, CredentialType.Generic);
			Store.WriteValue(path, "UserName", credential.UserName ?? "");
			Store.WriteValue(path, "Domain", credential.Domain ?? "");
			Store.WriteValue(path, "Password", ProtectPassword(credential.Password ?? ""));
		}

		/// <summary>
		/// Asks the user for a login for the target. Returns null when the user cancels; save
		/// comes back as the state of the dialog's "remember" box. A user name given as
		/// DOMAIN\user is split into domain and user.
		/// </summary>
		public static NetworkCredential PromptForCredentials(IWin32Window owner, string target, ref bool save, string caption, string message)
		{
			using (var dlg = new CredentialsPromptForm(caption, message, save))
			{
				var saved = GetCredentials(target, CredentialType.Generic);
				if (saved != null)
				{
					dlg.UserName = string.IsNullOrEmpty(saved.Domain) ? saved.UserName : saved.Domain + @"\" + saved.UserName;
				}

				if (dlg.ShowDialog(owner) != DialogResult.OK)
				{
					return null;
				}

				save = dlg.Save;

				string user = dlg.UserName ?? "";
				string domain = "";
				int sep = user.IndexOf('\\');
				if (sep >= 0)
				{
					domain = user.Substring(0, sep);
					user = user.Substring(sep + 1);
				}
				return new NetworkCredential(user, dlg.Password, domain);
			}
		}

		private static string ProtectPassword(string password)
		{
			if (password.Length == 0)
			{
				return "";
			}
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		private static string UnprotectPassword(string stored)
		{
			if (string.IsNullOrEmpty(stored))
			{
				return "";
			}
			try
			{
				byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(data);
			}
			catch (CryptographicException)
			{
				// Saved by another user or machine: the password can't be read back.
				return "";
			}
			catch (FormatException)
			{
				return "";
			}
		}

		/// <summary>
		/// The login dialog of PromptForCredentials: message, user name, password, "remember"
		/// box, OK and Cancel.
		/// </summary>
		private class CredentialsPromptForm : Form
		{
			private readonly TextBox _UserName;
			private readonly TextBox _Password;
			private readonly CheckBox _Save;

			public CredentialsPromptForm(string caption, string message, bool save)
			{
				Text = caption ?? "";
				FormBorderStyle = FormBorderStyle.FixedDialog;
				StartPosition = FormStartPosition.CenterParent;
				MinimizeBox = false;
				MaximizeBox = false;
				ShowInTaskbar = false;
				AutoSize = true;
				AutoSizeMode = AutoSizeMode.GrowAndShrink;

				var layout = new TableLayoutPanel
				{
					ColumnCount = 2,
					AutoSize = true,
					AutoSizeMode = AutoSizeMode.GrowAndShrink,
					Padding = new Padding(10),
					Dock = DockStyle.Fill,
				};
				layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));

				var lblMessage = new Label { Text = message ?? "", AutoSize = true, MaximumSize = new Size(320, 0), Margin = new Padding(3, 3, 3, 10) };
				layout.Controls.Add(lblMessage, 0, 0);
				layout.SetColumnSpan(lblMessage, 2);

				layout.Controls.Add(new Label { Text = "User name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
				_UserName = new TextBox { Dock = DockStyle.Fill };
				layout.Controls.Add(_UserName, 1, 1);

				layout.Controls.Add(new Label { Text = "Password:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
				_Password = new TextBox { Dock = DockStyle.Fill, UseSystemPasswordChar = true };
				layout.Controls.Add(_Password, 1, 2);

				_Save = new CheckBox { Text = "Remember my credentials", AutoSize = true, Checked = save };
				layout.Controls.Add(_Save, 1, 3);

				var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
				var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
				buttons.Controls.Add(btnCancel);
				buttons.Controls.Add(btnOk);
				layout.Controls.Add(buttons, 0, 4);
				layout.SetColumnSpan(buttons, 2);

				Controls.Add(layout);
				AcceptButton = btnOk;
				CancelButton = btnCancel;
			}

			public string UserName
			{
				get { return _UserName.Text; }
				set { _UserName.Text = value; }
			}

			public string Password
			{
				get { return _Password.Text; }
			}

			public bool Save
			{
				get { return _Save.Checked; }
			}
		}
	}
}
