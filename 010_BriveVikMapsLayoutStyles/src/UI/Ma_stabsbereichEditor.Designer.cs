namespace BriveVik.Maps.Layout.Styles.UI
{
    partial class MaßstabsbereichEditor
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaßstabsbereichEditor));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelScale = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtVon = new System.Windows.Forms.MaskedTextBox();
            this.txtBis = new System.Windows.Forms.MaskedTextBox();
            this.cmbVon = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.cmbBis = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioImmer = new System.Windows.Forms.RadioButton();
            this.radioMaßstab = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panelScale.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Controls.Add(this.panelScale);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.radioImmer);
            this.panel1.Controls.Add(this.radioMaßstab);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            //
            // panelScale
            //
            this.panelScale.Controls.Add(this.label2);
            this.panelScale.Controls.Add(this.txtVon);
            this.panelScale.Controls.Add(this.txtBis);
            this.panelScale.Controls.Add(this.cmbVon);
            this.panelScale.Controls.Add(this.cmbBis);
            resources.ApplyResources(this.panelScale, "panelScale");
            this.panelScale.Name = "panelScale";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            //
            // txtVon
            //
            this.txtVon.HidePromptOnLeave = true;
            this.txtVon.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            resources.ApplyResources(this.txtVon, "txtVon");
            this.txtVon.Name = "txtVon";
            this.txtVon.TextChanged += new System.EventHandler(this.txtBis_TextChanged);
            this.txtVon.Validated += new System.EventHandler(this.txtBis_Validated);
            //
            // txtBis
            //
            this.txtBis.HidePromptOnLeave = true;
            this.txtBis.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            resources.ApplyResources(this.txtBis, "txtBis");
            this.txtBis.Name = "txtBis";
            this.txtBis.TextChanged += new System.EventHandler(this.txtVon_TextChanged);
            this.txtBis.Validated += new System.EventHandler(this.txtVon_Validated);
            //
            // cmbVon
            //
            this.cmbVon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVon.DropDownWidth = 200;
            this.cmbVon.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVon, "cmbVon");
            this.cmbVon.Name = "cmbVon";
            this.cmbVon.TabStop = false;
            this.cmbVon.SelectedIndexChanged += new System.EventHandler(this.cmbTo_SelectedIndexChanged);
            //
            // cmbBis
            //
            this.cmbBis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBis.DropDownWidth = 200;
            this.cmbBis.FormattingEnabled = true;
            resources.ApplyResources(this.cmbBis, "cmbBis");
            this.cmbBis.Name = "cmbBis";
            this.cmbBis.TabStop = false;
            this.cmbBis.SelectedIndexChanged += new System.EventHandler(this.cmbFrom_SelectedIndexChanged);
            //
            // label3
            //
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            //
            // panel2
            //
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            //
            // radioImmer
            //
            resources.ApplyResources(this.radioImmer, "radioImmer");
            this.radioImmer.Name = "radioImmer";
            this.radioImmer.UseVisualStyleBackColor = true;
            this.radioImmer.CheckedChanged += new System.EventHandler(this.radioMaßstab_CheckedChanged);
            //
            // radioMaßstab
            //
            resources.ApplyResources(this.radioMaßstab, "radioMaßstab");
            this.radioMaßstab.Name = "radioMaßstab";
            this.radioMaßstab.UseVisualStyleBackColor = true;
            this.radioMaßstab.CheckedChanged += new System.EventHandler(this.radioMaßstab_CheckedChanged);
            //
            // MaßstabsbereichEditor
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(415, 100);
            this.Name = "MaßstabsbereichEditor";
            this.Load += new System.EventHandler(this.MaßstabsbereichEditor_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelScale.ResumeLayout(false);
            this.panelScale.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MaskedTextBox txtBis;
        private System.Windows.Forms.MaskedTextBox txtVon;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbBis;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbVon;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton radioImmer;
        private System.Windows.Forms.RadioButton radioMaßstab;
        private System.Windows.Forms.Panel panelScale;
    }
}
