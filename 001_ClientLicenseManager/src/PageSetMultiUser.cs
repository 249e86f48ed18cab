/*
 * Wizard page for a network license: the user types or browses to the licx file, and Next is
 * enabled only while the path passes the ValidatingPage checks. Pressing Next re-checks the path
 * and calls App.Current.SetMultiuser with no edition, so the file's own edition is stored; it then
 * reloads the installed license. Any exception is shown and navigation is cancelled, and on
 * success the wizard moves to PageDisplayLicense, which activation sets as NextPage.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.InstallManagement;
using BriveVik.Common.Logging;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.Controls.Wizard;
using System.ComponentModel;

namespace ClientLicenseManager
{
	public class PageSetMultiUser : WizardPage
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox txtLicXFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblTitle;

		public PageSetMultiUser()
		{
			this.InitializeComponent();
		}

		#region Methods

		private void PageSetMultiUser_PageActivating(object sender, EventArgs e)
		{
			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageDisplayLicense"];
			this.ValidatePage(false);
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.CheckFileExists = true;
			// Description and pattern are both the configured licx name, so the dialog lists only
			// files with exactly that name.
			dlg.Filter = string.Format("{0}|{0}", Properties.Settings.Default.LicXName);
			dlg.FilterIndex = 0;
			if (!string.IsNullOrEmpty(this.txtLicXFile.Text))
			{
				dlg.InitialDirectory = Path.GetDirectoryName(this.txtLicXFile.Text);
				dlg.FileName = Path.GetFileName(this.txtLicXFile.Text);
			}
			if (dlg.ShowDialog(this) == DialogResult.OK)
				this.txtLicXFile.Text = dlg.FileName; 
		}
		#endregion

		private void PageSetMultiUser_ValidatingPage(object sender, CancelEventArgs e)
		{
			string checkPath = this.txtLicXFile.Text;
			if (string.IsNullOrEmpty(checkPath))
			{
				e.Cancel = true;
				this.CanNext = false;
				return;
			}

			// Invalid path characters are tested first because Path.GetFileName can throw on them;
			// the name must equal LicXName ignoring case, which is the form SetMultiuser reduces
			// to a folder.
			if (checkPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !string.Equals(Path.GetFileName(checkPath), Properties.Settings.Default.LicXName, StringComparison.InvariantCultureIgnoreCase))
			{
				e.Cancel = true;
				this.CanNext = false;
				return;
			}

			if (!File.Exists(checkPath))
			{
				e.Cancel = true;
				this.CanNext = false;
				return;
			}

			this.CanNext = true;
		}

		private void txtLicXFile_TextChanged(object sender, EventArgs e)
		{
			// Revalidates on every edit so the Next button follows the typed text.
			this.ValidatePage(false);
		}

		private void PageSetMultiUser_NextPressed(object sender, CancelEventArgs e)
		{
			if (!this.ValidatePage(true))
				return;
			try
			{
				App.Current.SetMultiuser(this.txtLicXFile.Text, null);
				// Reloading makes CurrentLicense reflect the new network license before the next
				// page uses it.
				App.Current.InitializeOriginalLicense(this);
			}
			catch (Exception ex)
			{
				App.DisplayError(this, ex);
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetMultiUser));
			this.txtLicXFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtLicXFile
			// 
			resources.ApplyResources(this.txtLicXFile, "txtLicXFile");
			this.txtLicXFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.txtLicXFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.txtLicXFile.Name = "txtLicXFile";
			this.txtLicXFile.TextChanged += new System.EventHandler(this.txtLicXFile_TextChanged);
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Image = Properties.Resources.Folder_Open_16x16;
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// PageSetMultiUser
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CanFinish = false;
			this.CanNext = false;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtLicXFile);
			this.ForeColor = System.Drawing.Color.Black;
			this.MinimumSize = new System.Drawing.Size(410, 200);
			this.Name = "PageSetMultiUser";
			this.PageActivating += new System.EventHandler(this.PageSetMultiUser_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSetMultiUser_NextPressed);
			this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageSetMultiUser_ValidatingPage);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
