/*
 * Wizard page that lists installed data packages by title; selecting one shows its description,
 * shows the terms-of-use link when a file is given, and enables Next and Finish. On activation the
 * list is reloaded from the provider. On Next or Finish the chosen package's file, table and
 * primary key column are copied into the provider after validation.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Properties;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Data.Providers.DataPackageProvider
{
    public class DataPackageProviderPage : WizardPage
    {
        public DataPackageProviderPage()
        {
            InitializeComponent();
            this.CaptionXamlImageDefinition = Resources.Dpkg;
        }

        public DataPackageProvider Provider { get; set; }

        private void lstPackages_SelectedIndexChanged(object sender, EventArgs e)
        {
            var package = (DataPackage)this.lstPackages.SelectedItem;

            // Both buttons follow whether a package is selected, so an empty list leaves them
            // disabled.
            base.CanNext = package != null;
            base.CanFinish = base.CanNext;

            this.txtDescription.Text = package?.Description ?? string.Empty;
            this.lnkTermsOfUse.Visible = !string.IsNullOrWhiteSpace(package?.TermsOfUse);
        }

        private void DataPackageProviderPage_PageActivating(object sender, EventArgs e)
        {
            // The later OrderBy is the main key: packages sort by title, and because OrderBy is
            // stable, equal titles keep the newest-first order from the first sort.
            this.lstPackages.DataSource = this.Provider.GetInstalledPackages().OrderByDescending(d => d.Created).OrderBy(d => d.Title).ToList();
            this.lstPackages.DisplayMember = nameof(DataPackage.Title);
            // Called directly so buttons and description match the new list even if no selection
            // event fires.
            this.lstPackages_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Handles both Next and Finish, so finishing on this page also configures the provider.
        /// </summary>
        private void DataPackageProviderPage_NextPressed(object sender, CancelEventArgs e)
        {
            if (!ValidatePage(true))
            {
                e.Cancel = true;
                return;
            }


            var package = (DataPackage)this.lstPackages.SelectedItem;

            this.Provider.Filename = package.Filename;
            this.Provider.TableName = package.Tablename;
            this.Provider.PrimaryKeyColumn = package.PrimaryKeyColumn;
        }

        private void DataPackageProviderPage_ValidatingPage(object sender, CancelEventArgs e)
        {
            // Refreshes the button states and rejects the page when no package is selected.
            this.lstPackages_SelectedIndexChanged(sender, e);
            e.Cancel = (this.lstPackages.SelectedItem as DataPackage) == null;
        }

        private void lnkTermsOfUse_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var package = (DataPackage)this.lstPackages.SelectedItem;

            // TermsOfUse already holds the path resolved by the provider; it is opened with its
            // default handler, and failures are shown to the user.
            if (string.IsNullOrWhiteSpace(package?.TermsOfUse)) return;

            try
            {
                Process.Start(package.TermsOfUse);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            }
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataPackageProviderPage));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lstPackages = new System.Windows.Forms.ListBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lnkTermsOfUse = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lstPackages
            // 
            resources.ApplyResources(this.lstPackages, "lstPackages");
            this.lstPackages.FormattingEnabled = true;
            this.lstPackages.Name = "lstPackages";
            this.lstPackages.SelectedIndexChanged += new System.EventHandler(this.lstPackages_SelectedIndexChanged);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            // 
            // lnkTermsOfUse
            // 
            resources.ApplyResources(this.lnkTermsOfUse, "lnkTermsOfUse");
            this.lnkTermsOfUse.Name = "lnkTermsOfUse";
            this.lnkTermsOfUse.TabStop = true;
            this.lnkTermsOfUse.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTermsOfUse_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lnkTermsOfUse);
            this.panel1.Controls.Add(this.lblDescription);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // DataPackageProviderPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lstPackages);
            this.Controls.Add(this.lblTitle);
            this.Name = "DataPackageProviderPage";
            this.PageActivating += new System.EventHandler(this.DataPackageProviderPage_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.DataPackageProviderPage_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.DataPackageProviderPage_NextPressed);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.DataPackageProviderPage_ValidatingPage);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ListBox lstPackages;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.LinkLabel lnkTermsOfUse;
        private System.Windows.Forms.Panel panel1;
    }
}
