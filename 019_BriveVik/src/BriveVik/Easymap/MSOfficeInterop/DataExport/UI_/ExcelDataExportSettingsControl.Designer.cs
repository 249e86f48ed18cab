namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI_
{
    partial class ExcelDataExportSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.CheckBox chkSingleFiles;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbSingleFileExtension;
        private System.Windows.Forms.CheckBox chkFilteredViews;
        private System.Windows.Forms.Panel panelcmbSingleFileExtension;
        private System.Windows.Forms.CheckBox chkOverview;
        private System.Windows.Forms.CheckBox chkExcelAutofilter;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelDataExportSettingsControl));
            this.chkSingleFiles = new System.Windows.Forms.CheckBox();
            this.cmbSingleFileExtension = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.chkFilteredViews = new System.Windows.Forms.CheckBox();
            this.panelcmbSingleFileExtension = new System.Windows.Forms.Panel();
            this.chkOverview = new System.Windows.Forms.CheckBox();
            this.chkExcelAutofilter = new System.Windows.Forms.CheckBox();
            this.panelcmbSingleFileExtension.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkSingleFiles
            // 
            resources.ApplyResources(this.chkSingleFiles, "chkSingleFiles");
            this.chkSingleFiles.Name = "chkSingleFiles";
            this.chkSingleFiles.UseVisualStyleBackColor = true;
            this.chkSingleFiles.CheckedChanged += new System.EventHandler(this.chkSingleFiles_CheckedChanged);
            // 
            // cmbSingleFileExtension
            // 
            resources.ApplyResources(this.cmbSingleFileExtension, "cmbSingleFileExtension");
            this.cmbSingleFileExtension.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSingleFileExtension.FormattingEnabled = true;
            this.cmbSingleFileExtension.Items.AddRange(new object[] {
            resources.GetString("cmbSingleFileExtension.Items"),
            resources.GetString("cmbSingleFileExtension.Items1")});
            this.cmbSingleFileExtension.Name = "cmbSingleFileExtension";
            // 
            // chkFilteredViews
            // 
            resources.ApplyResources(this.chkFilteredViews, "chkFilteredViews");
            this.chkFilteredViews.Name = "chkFilteredViews";
            this.chkFilteredViews.UseVisualStyleBackColor = true;
            this.chkFilteredViews.CheckedChanged += new System.EventHandler(this.chkFilteredViews_CheckedChanged);
            // 
            // panelcmbSingleFileExtension
            // 
            this.panelcmbSingleFileExtension.Controls.Add(this.cmbSingleFileExtension);
            resources.ApplyResources(this.panelcmbSingleFileExtension, "panelcmbSingleFileExtension");
            this.panelcmbSingleFileExtension.Name = "panelcmbSingleFileExtension";
            // 
            // chkOverview
            // 
            resources.ApplyResources(this.chkOverview, "chkOverview");
            this.chkOverview.Name = "chkOverview";
            this.chkOverview.UseVisualStyleBackColor = true;
            this.chkOverview.CheckedChanged += new System.EventHandler(this.chkOverview_CheckedChanged);
            // 
            // chkExcelAutofilter
            // 
            resources.ApplyResources(this.chkExcelAutofilter, "chkExcelAutofilter");
            this.chkExcelAutofilter.Name = "chkExcelAutofilter";
            this.chkExcelAutofilter.UseVisualStyleBackColor = true;
            // 
            // ExcelDataExportSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkFilteredViews);
            this.Controls.Add(this.chkExcelAutofilter);
            this.Controls.Add(this.chkOverview);
            this.Controls.Add(this.panelcmbSingleFileExtension);
            this.Controls.Add(this.chkSingleFiles);
            this.Name = "ExcelDataExportSettingsControl";
            this.Load += new System.EventHandler(this.ExcelDataExportSettingsControl_Load);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.ExcelDataExportSettingsControl_Validating);
            this.panelcmbSingleFileExtension.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
