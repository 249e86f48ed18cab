namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI
{
    partial class PageDataExport2
    {
        private System.ComponentModel.IContainer components = null;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbFormat;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionTreeViewMultiSelect treeSelection;
        private System.Windows.Forms.Panel grpFormat;
        private System.Windows.Forms.Panel grpTree;
        private System.Windows.Forms.CheckBox chkFormatedValues;
        private System.Windows.Forms.RadioButton rbReport;
        private System.Windows.Forms.RadioButton rbTabellenauswahl;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cbReports;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel grpTextSettings;
        private System.Windows.Forms.Panel panel3;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule3;
        private System.Windows.Forms.Label lblReport;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageDataExport2));
            this.cmbFormat = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.treeSelection = new BriveVik.Common.Controls.UIElements.TypeDescriptionTreeViewMultiSelect();
            this.grpFormat = new System.Windows.Forms.Panel();
            this.grpTree = new System.Windows.Forms.Panel();
            this.rbReport = new System.Windows.Forms.RadioButton();
            this.rbTabellenauswahl = new System.Windows.Forms.RadioButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblReport = new System.Windows.Forms.Label();
            this.cbReports = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.chkFormatedValues = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grpTextSettings = new System.Windows.Forms.Panel();
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.horizontalRule3 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.grpFormat.SuspendLayout();
            this.grpTree.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbFormat
            // 
            this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormat.FormattingEnabled = true;
            resources.ApplyResources(this.cmbFormat, "cmbFormat");
            this.cmbFormat.Name = "cmbFormat";
            this.cmbFormat.SelectedIndexChanged += new System.EventHandler(this.cmbFormat_SelectedIndexChanged);
            // 
            // treeSelection
            // 
            this.treeSelection.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.treeSelection, "treeSelection");
            this.treeSelection.ForeColor = System.Drawing.SystemColors.WindowText;
            this.treeSelection.Name = "treeSelection";
            this.treeSelection.PreferedWidth = 200;
            // 
            // grpFormat
            // 
            this.grpFormat.Controls.Add(this.cmbFormat);
            resources.ApplyResources(this.grpFormat, "grpFormat");
            this.grpFormat.Name = "grpFormat";
            // 
            // grpTree
            // 
            this.grpTree.Controls.Add(this.treeSelection);
            this.grpTree.Controls.Add(this.rbReport);
            this.grpTree.Controls.Add(this.rbTabellenauswahl);
            this.grpTree.Controls.Add(this.panel3);
            resources.ApplyResources(this.grpTree, "grpTree");
            this.grpTree.Name = "grpTree";
            // 
            // rbReport
            // 
            resources.ApplyResources(this.rbReport, "rbReport");
            this.rbReport.Name = "rbReport";
            this.rbReport.TabStop = true;
            this.rbReport.UseVisualStyleBackColor = true;
            this.rbReport.CheckedChanged += new System.EventHandler(this.rbReport_CheckedChanged);
            // 
            // rbTabellenauswahl
            // 
            resources.ApplyResources(this.rbTabellenauswahl, "rbTabellenauswahl");
            this.rbTabellenauswahl.Name = "rbTabellenauswahl";
            this.rbTabellenauswahl.TabStop = true;
            this.rbTabellenauswahl.UseVisualStyleBackColor = true;
            this.rbTabellenauswahl.CheckedChanged += new System.EventHandler(this.rbTabellenauswahl_CheckedChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblReport);
            this.panel3.Controls.Add(this.cbReports);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // lblReport
            // 
            resources.ApplyResources(this.lblReport, "lblReport");
            this.lblReport.Name = "lblReport";
            // 
            // cbReports
            // 
            resources.ApplyResources(this.cbReports, "cbReports");
            this.cbReports.AutosizeDropDownWidth = false;
            this.cbReports.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cbReports.Name = "cbReports";
            this.cbReports.SelectedItemChanged += new System.EventHandler(this.cbReports_SelectedItemChanged);
            // 
            // chkFormatedValues
            // 
            resources.ApplyResources(this.chkFormatedValues, "chkFormatedValues");
            this.chkFormatedValues.Checked = true;
            this.chkFormatedValues.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFormatedValues.Name = "chkFormatedValues";
            this.chkFormatedValues.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkFormatedValues);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // grpTextSettings
            // 
            resources.ApplyResources(this.grpTextSettings, "grpTextSettings");
            this.grpTextSettings.Name = "grpTextSettings";
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
            this.horizontalRule2.Name = "horizontalRule2";
            // 
            // horizontalRule3
            // 
            resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
            this.horizontalRule3.Name = "horizontalRule3";
            // 
            // PageDataExport2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpTree);
            this.Controls.Add(this.horizontalRule3);
            this.Controls.Add(this.horizontalRule2);
            this.Controls.Add(this.grpFormat);
            this.Controls.Add(this.grpTextSettings);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.horizontalRule1);
            this.Name = "PageDataExport2";
            this.PageActivating += new System.EventHandler(this.PageDataExport_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageDataExport2_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageDataExport_FinishPressed);
            this.grpFormat.ResumeLayout(false);
            this.grpTree.ResumeLayout(false);
            this.grpTree.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
