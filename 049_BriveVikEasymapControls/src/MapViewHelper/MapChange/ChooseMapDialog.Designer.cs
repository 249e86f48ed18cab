namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange
{
    partial class ChooseMapDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseMapDialog));
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxOnlyCompatibles = new System.Windows.Forms.CheckBox();
            this.hr1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.layerAuswahl1 = new LayerAuswahl();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOk);
            this.panel2.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxOnlyCompatibles);
            this.panel1.Controls.Add(this.hr1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // checkBoxOnlyCompatibles
            // 
            resources.ApplyResources(this.checkBoxOnlyCompatibles, "checkBoxOnlyCompatibles");
            this.checkBoxOnlyCompatibles.Name = "checkBoxOnlyCompatibles";
            this.checkBoxOnlyCompatibles.UseVisualStyleBackColor = true;
            this.checkBoxOnlyCompatibles.CheckedChanged += new System.EventHandler(this.checkBoxOnlyCompatibles_CheckedChanged);
            // 
            // hr1
            // 
            resources.ApplyResources(this.hr1, "hr1");
            this.hr1.Name = "hr1";
            // 
            // layerAuswahl1
            // 
            this.layerAuswahl1.Caption = "Kartengrundlagen";
            this.layerAuswahl1.Deleted = false;
            resources.ApplyResources(this.layerAuswahl1, "layerAuswahl1");
            this.layerAuswahl1.EnableDragDrop = true;
            this.layerAuswahl1.Name = "layerAuswahl1";
            this.layerAuswahl1.UseAsynchronousFill = true;
            // 
            // ChooseMapDialog
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.layerAuswahl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseMapDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseMapDialog_FormClosing);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private LayerAuswahl layerAuswahl1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private BriveVik.Common.Controls.Boxes.HorizontalRule hr1;
        private System.Windows.Forms.CheckBox checkBoxOnlyCompatibles;
    }
}
