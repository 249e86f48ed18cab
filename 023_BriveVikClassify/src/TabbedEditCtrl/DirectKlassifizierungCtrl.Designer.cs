namespace BriveVik.Classify.TabbedEditCtrl
{
    partial class DirectKlassifizierungCtrl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectKlassifizierungCtrl));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelFarbvorschau = new BriveVik.Common.Controls.Containers.FlickerFreePanel();
            this.brushPickerCombo1 = new BriveVik.Common.Controls.TypeEditors.Controls.BrushPickerCombo();
            this.label5 = new System.Windows.Forms.Label();
            this.localizedTextErklaerungForm = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.contextMenuVorschau = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopyKlassifizierung = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.contextMenuVorschau.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Name = "textBox1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panelFarbvorschau);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panelFarbvorschau
            // 
            this.panelFarbvorschau.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFarbvorschau.ContextMenuStrip = this.contextMenuVorschau;
            resources.ApplyResources(this.panelFarbvorschau, "panelFarbvorschau");
            this.panelFarbvorschau.Name = "panelFarbvorschau";
            this.panelFarbvorschau.Paint += new System.Windows.Forms.PaintEventHandler(this.panelFarbvorschau_Paint);
            // 
            // brushPickerCombo1
            // 
            this.brushPickerCombo1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.brushPickerCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.brushPickerCombo1.FormattingEnabled = true;
            resources.ApplyResources(this.brushPickerCombo1, "brushPickerCombo1");
            this.brushPickerCombo1.Name = "brushPickerCombo1";
            this.brushPickerCombo1.BrushChanged += new System.EventHandler(this.brushPickerCombo1_BrushChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // localizedTextErklaerungForm
            // 
            resources.ApplyResources(this.localizedTextErklaerungForm, "localizedTextErklaerungForm");
            // 
            // contextMenuVorschau
            // 
            this.contextMenuVorschau.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopyKlassifizierung});
            this.contextMenuVorschau.Name = "contextMenuVorschau";
            resources.ApplyResources(this.contextMenuVorschau, "contextMenuVorschau");
            // 
            // mnuCopyKlassifizierung
            // 
            this.mnuCopyKlassifizierung.Name = "mnuCopyKlassifizierung";
            resources.ApplyResources(this.mnuCopyKlassifizierung, "mnuCopyKlassifizierung");
            this.mnuCopyKlassifizierung.Click += new System.EventHandler(this.mnuCopyKlassifizierung_Click);
            // 
            // DirectKlassifizierungCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.brushPickerCombo1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBox1);
            this.Name = "DirectKlassifizierungCtrl";
            this.groupBox1.ResumeLayout(false);
            this.contextMenuVorschau.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private BriveVik.Common.Controls.Containers.FlickerFreePanel panelFarbvorschau;
        private BriveVik.Common.Controls.TypeEditors.Controls.BrushPickerCombo brushPickerCombo1;
        private System.Windows.Forms.Label label5;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErklaerungForm;
        private System.Windows.Forms.ContextMenuStrip contextMenuVorschau;
        private System.Windows.Forms.ToolStripMenuItem mnuCopyKlassifizierung;
    }
}
