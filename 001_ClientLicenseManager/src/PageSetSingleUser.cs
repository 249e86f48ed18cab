using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.LicenseManager;

namespace ClientLicenseManager
{
	/// <summary>
	/// Set a single user license.
	/// </summary>
	public partial class PageSetSingleUser : WizardPage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new PageSetSingleUser instance.
		/// </summary>
		public PageSetSingleUser()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Event Functions

		/// <summary>
		/// Activates Next-Page button if a valid licene exists.
		/// </summary>
		private void PageSetSingleUser_PageActivating(object sender, EventArgs e)
		{
			// Next always leads to the license view, whichever file is chosen.
			ParentWizard.NextPage = ParentWizard.Pages["PageDisplayLicense"];

			// Try to find an lic file for single and multi user license
			if (string.IsNullOrEmpty(this.txtLicFile.Text))
			{
				// Auto-search runs only for an empty box, so a path the user entered survives
				// returning to this page.
				string lFile = App.Current.AutoFindLicFile();
				if (!string.IsNullOrEmpty(lFile))
				{
					this.txtLicFile.Text = lFile;
				}
			}
			
			this.ValidatePage(false);
		}

		/// <summary>
		/// Opens a file selection dialog to find the license file (.lic).
		/// </summary>
		private void btnBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog lDlg = new OpenFileDialog();
			lDlg.AddExtension = true;
			lDlg.CheckFileExists = true;
			// For example "{0} license files|{0}|All files|*.*" becomes "*.lic;*.licx license
			// files|*.lic;*.licx|All files|*.*".
			lDlg.Filter = string.Format(Properties.Resources.LicFilesFilter, "*.lic;*.licx");
			lDlg.FilterIndex = 0;
			
			if (!string.IsNullOrEmpty(this.txtLicFile.Text))
			{
				lDlg.InitialDirectory = Path.GetDirectoryName(this.txtLicFile.Text);
				lDlg.FileName = Path.GetFileName(this.txtLicFile.Text);
			}
			
			// Only the path is taken here. Installation happens in NextPressed.
			if (lDlg.ShowDialog(this) == DialogResult.OK)
			{
				// Only try to validate the file here
				// License file is installed via App::SetSingleUser method from wizard finish button
				this.txtLicFile.Text = lDlg.FileName;
			}
		}

		/// <summary>
		/// Validates input and blocks next button if inputs are invalid.
		/// </summary>
		private void PageSetSingleUser_ValidatingPage(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A path passes only if it is non-empty, ends in .lic or .licx in any case, and
			// exists. "C:\x\A.LICX" passes if present.
			string lFile = this.txtLicFile.Text;

			if (string.IsNullOrEmpty(lFile) || lFile.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
			{
				e.Cancel = true;
				CanNext = false;
				return;
			}

			if (!string.Equals(Path.GetExtension(lFile), ".lic", StringComparison.InvariantCultureIgnoreCase) &&
				!string.Equals(Path.GetExtension(lFile), ".licx", StringComparison.InvariantCultureIgnoreCase))
			{
				e.Cancel = true;
				CanNext = false;
				return;
			}

			if (!File.Exists(lFile))
			{
				e.Cancel = true;
				CanNext = false;
				return;
			}

			CanNext = true;
		}

		#endregion Event Functions

		#region Private Functions
		
		/// <summary>
		/// Revalidated on every edit so Next follows the typed text.
		/// </summary>
		private void txtLicFile_TextChanged(object sender, EventArgs e)
		{
			ValidatePage(false);
		}

		/// <summary>
		/// Installs the file on Next and reloads the license so the view shows it. If either step
		/// throws, the error is shown and navigation is cancelled.
		/// </summary>
		private void PageSetSingleUser_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!ValidatePage(true))
			{
				// License file is invalid
				return;
			}
			
			try
			{
				App.Current.SetSingleUser(this.txtLicFile.Text, null);
				
				// Initialize with new license
				App.Current.InitializeOriginalLicense(this);
			}
			catch (Exception err)
			{
				App.DisplayError(this, err);
				e.Cancel = true;
			}
		}

		#endregion Private Functions
}
}
