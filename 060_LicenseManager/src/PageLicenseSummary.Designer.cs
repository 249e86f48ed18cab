namespace LicenseManager
{
    partial class PageLicenseSummary
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageLicenseSummary));
            this.lblTitleCaption = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cmdChangeLicense = new BriveVik.Common.Controls.CommandLink();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lstLicenses = new System.Windows.Forms.ListView();
            this.columnProduct = new System.Windows.Forms.ColumnHeader();
            this.columnCount = new System.Windows.Forms.ColumnHeader();
            this.columnTimeout = new System.Windows.Forms.ColumnHeader();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelBottom.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitleCaption
            // 
            resources.ApplyResources(this.lblTitleCaption, "lblTitleCaption");
            this.lblTitleCaption.Name = "lblTitleCaption";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // cmdChangeLicense
            // 
            resources.ApplyResources(this.cmdChangeLicense, "cmdChangeLicense");
            this.cmdChangeLicense.Name = "cmdChangeLicense";
            this.cmdChangeLicense.Click += new System.EventHandler(this.cmdRemoveLicense_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panel1);
            this.panelBottom.Controls.Add(this.cmdChangeLicense);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lstLicenses
            // 
            this.lstLicenses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnProduct,
            this.columnCount,
            this.columnTimeout});
            resources.ApplyResources(this.lstLicenses, "lstLicenses");
            this.lstLicenses.Name = "lstLicenses";
            this.lstLicenses.UseCompatibleStateImageBehavior = false;
            this.lstLicenses.View = System.Windows.Forms.View.Details;
            // 
            // columnProduct
            // 
            resources.ApplyResources(this.columnProduct, "columnProduct");
            // 
            // columnCount
            // 
            resources.ApplyResources(this.columnCount, "columnCount");
            // 
            // columnTimeout
            // 
            resources.ApplyResources(this.columnTimeout, "columnTimeout");
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.lblTitle);
            this.panelTop.Controls.Add(this.lblTitleCaption);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // PageLicenseSummary
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CanBack = false;
            this.CanNext = false;
            this.Controls.Add(this.lstLicenses);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelBottom);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "PageLicenseSummary";
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.PageLicenseSummary_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.PageLicenseSummary_PageDeactivating);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PageLicenseSummary_KeyDown);
            this.panelBottom.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblTitleCaption;
        private System.Windows.Forms.Label lblTitle;
        private BriveVik.Common.Controls.CommandLink cmdChangeLicense;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.ListView lstLicenses;
        private System.Windows.Forms.ColumnHeader columnProduct;
        private System.Windows.Forms.ColumnHeader columnCount;
        private System.Windows.Forms.ColumnHeader columnTimeout;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panel1;
    }
}
