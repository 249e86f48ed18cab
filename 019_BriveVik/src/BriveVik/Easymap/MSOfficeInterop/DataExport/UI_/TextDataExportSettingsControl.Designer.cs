namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI_
{
    partial class TextDataExportSettingsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextDataExportSettingsControl));
            this.cmbDelimiter = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbCultures = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbTextDelimiter = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.chkUseFilteredView = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cmbDelimiter
            // 
            this.cmbDelimiter.FormattingEnabled = true;
            this.cmbDelimiter.Items.AddRange(new object[] {
            resources.GetString("cmbDelimiter.Items"),
            resources.GetString("cmbDelimiter.Items1"),
            resources.GetString("cmbDelimiter.Items2")});
            resources.ApplyResources(this.cmbDelimiter, "cmbDelimiter");
            this.cmbDelimiter.Name = "cmbDelimiter";
            this.cmbDelimiter.SelectedIndexChanged += new System.EventHandler(this.cmbDelimiter_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbCultures
            // 
            resources.ApplyResources(this.cmbCultures, "cmbCultures");
            this.cmbCultures.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCultures.FormattingEnabled = true;
            this.cmbCultures.Name = "cmbCultures";
            this.cmbCultures.SelectedIndexChanged += new System.EventHandler(this.cmbCultures_SelectedIndexChanged);
            this.cmbCultures.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cmbCultures_Format);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbTextDelimiter
            // 
            this.cmbTextDelimiter.FormattingEnabled = true;
            this.cmbTextDelimiter.Items.AddRange(new object[] {
            resources.GetString("cmbTextDelimiter.Items"),
            resources.GetString("cmbTextDelimiter.Items1"),
            resources.GetString("cmbTextDelimiter.Items2")});
            resources.ApplyResources(this.cmbTextDelimiter, "cmbTextDelimiter");
            this.cmbTextDelimiter.Name = "cmbTextDelimiter";
            this.cmbTextDelimiter.SelectedIndexChanged += new System.EventHandler(this.cmbTextDelimiter_SelectedIndexChanged);
            // 
            // chkUseFilteredView
            // 
            resources.ApplyResources(this.chkUseFilteredView, "chkUseFilteredView");
            this.chkUseFilteredView.Name = "chkUseFilteredView";
            this.chkUseFilteredView.UseVisualStyleBackColor = true;
            this.chkUseFilteredView.CheckedChanged += new System.EventHandler(this.chkUseFilteredView_CheckedChanged);
            // 
            // TextDataExportSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUseFilteredView);
            this.Controls.Add(this.cmbTextDelimiter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbDelimiter);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbCultures);
            this.Controls.Add(this.label3);
            this.Name = "TextDataExportSettingsControl";
            this.Load += new System.EventHandler(this.TextDataExportSettingsControl_Load);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.TextDataExportSettingsControl_Validating);
            this.Validated += new System.EventHandler(this.TextDataExportSettingsControl_Validated);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbDelimiter;
        private System.Windows.Forms.Label label1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbCultures;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbTextDelimiter;
        private System.Windows.Forms.CheckBox chkUseFilteredView;
    }
}
