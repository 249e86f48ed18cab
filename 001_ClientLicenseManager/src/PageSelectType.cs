/*
 * First wizard page, where the user picks a license type: the demo, local and network buttons each
 * set the wizard's NextPage to the matching page and advance. Back and the remove button are
 * offered only when App.Current found an installed license. Back hands over to the display page
 * through ActivateChangeLicense, and removal deletes the installed license and closes the wizard.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.InstallManagement;
using BriveVik.Common.Logging;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.Controls.Wizard;
using System.ComponentModel;

namespace ClientLicenseManager
{
	public class PageSelectType : WizardPage
	{
		private System.ComponentModel.IContainer components = null;
		private BriveVik.Common.Controls.CommandLink cmdDemo;
		private BriveVik.Common.Controls.CommandLink cmdLocal;
		private BriveVik.Common.Controls.CommandLink cmdNetwork;
		private BriveVik.Common.Controls.CommandLink cmdRemoveLicense;

		public PageSelectType()
		{
			this.InitializeComponent();
		}

		private void cmdDemo_Click(object sender, EventArgs e)
		{
			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageSetTrial"];
			this.ParentWizard.GoNext();
		}

		private void cmdLocal_Click(object sender, EventArgs e)
		{

			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageSetSingleUser"];
			this.ParentWizard.GoNext();
		}

		private void cmdNetwork_Click(object sender, EventArgs e)
		{
			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageSetMultiUser"];
			this.ParentWizard.GoNext();
		}

		private void PageSelectType_PageActivating(object sender, EventArgs e)
		{
			// Recomputed on every activation so it reflects the latest InitializeOriginalLicense
			// result; with no license there is nothing to go back to or remove.
			this.CanBack = (App.Current.CurrentLicense.OriginalLicense != null);
			this.cmdRemoveLicense.Visible = this.CanBack;
		}

		private void PageSelectType_BackPressed(object sender, CancelEventArgs e)
		{
			if (!this.CanBack)
			{
				// Cancelling keeps the wizard on this page.
				e.Cancel = true;
				return;
			}
			((frmMain)this.ParentWizard).PageDisplayLicense.ActivateChangeLicense();
		}

		private void cmdRemoveLicense_Click(object sender, EventArgs e)
		{
			try
			{
				App.Current.SetRemoveLicense();
				MessageBox.Show(this, Properties.Resources.LicenseRemoved, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// The wizard closes only after a successful removal; on failure it stays open and
				// shows the error under the ErrRemoveLicense title.
				this.ParentWizard.GoCancel();
			}
			catch (Exception ex)
			{
				App.DisplayError(this, ex, Properties.Resources.ErrRemoveLicense);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSelectType));
			this.cmdDemo = new BriveVik.Common.Controls.CommandLink();
			this.cmdLocal = new BriveVik.Common.Controls.CommandLink();
			this.cmdNetwork = new BriveVik.Common.Controls.CommandLink();
			this.cmdRemoveLicense = new BriveVik.Common.Controls.CommandLink();
			this.SuspendLayout();
			// 
			// cmdDemo
			// 
			resources.ApplyResources(this.cmdDemo, "cmdDemo");
			this.cmdDemo.Name = "cmdDemo";
			this.cmdDemo.Click += new System.EventHandler(this.cmdDemo_Click);
			// 
			// cmdLocal
			// 
			resources.ApplyResources(this.cmdLocal, "cmdLocal");
			this.cmdLocal.Name = "cmdLocal";
			this.cmdLocal.Click += new System.EventHandler(this.cmdLocal_Click);
			// 
			// cmdNetwork
			// 
			resources.ApplyResources(this.cmdNetwork, "cmdNetwork");
			this.cmdNetwork.Name = "cmdNetwork";
			this.cmdNetwork.Click += new System.EventHandler(this.cmdNetwork_Click);
			// 
			// cmdRemoveLicense
			// 
			resources.ApplyResources(this.cmdRemoveLicense, "cmdRemoveLicense");
			this.cmdRemoveLicense.Name = "cmdRemoveLicense";
			this.cmdRemoveLicense.Click += new System.EventHandler(this.cmdRemoveLicense_Click);
			// 
			// PageSelectType
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CanBack = false;
			this.CanFinish = false;
			this.CanNext = false;
			this.Controls.Add(this.cmdRemoveLicense);
			this.Controls.Add(this.cmdNetwork);
			this.Controls.Add(this.cmdLocal);
			this.Controls.Add(this.cmdDemo);
			this.ForeColor = System.Drawing.Color.Black;
			this.MinimumSize = new System.Drawing.Size(390, 235);
			this.Name = "PageSelectType";
			this.PageActivating += new System.EventHandler(this.PageSelectType_PageActivating);
			this.BackPressed += new System.ComponentModel.CancelEventHandler(this.PageSelectType_BackPressed);
			this.ResumeLayout(false);
		}
	}
}
