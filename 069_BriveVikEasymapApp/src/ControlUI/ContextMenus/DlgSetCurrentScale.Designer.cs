namespace BriveVik.Easymap.App.ControlUI.ContextMenus {
    partial class DlgSetCurrentScale {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSetCurrentScale));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmbVon = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.txtVon = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cmbVon
            // 
            this.cmbVon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVon.DropDownWidth = 200;
            this.cmbVon.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVon, "cmbVon");
            this.cmbVon.Name = "cmbVon";
            this.cmbVon.SelectedIndexChanged += new System.EventHandler(this.cmbVon_SelectedIndexChanged);
            // 
            // txtVon
            // 
            this.txtVon.HidePromptOnLeave = true;
            this.txtVon.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            resources.ApplyResources(this.txtVon, "txtVon");
            this.txtVon.Name = "txtVon";
            this.txtVon.TextChanged += new System.EventHandler(this.txtVon_TextChanged);
            this.txtVon.Validated += new System.EventHandler(this.txtVon_Validated);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // DlgSetCurrentScale
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbVon);
            this.Controls.Add(this.txtVon);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetCurrentScale";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.DlgSetCurrentScale_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbVon;
        private System.Windows.Forms.MaskedTextBox txtVon;
        private System.Windows.Forms.Label label2;
    }
}
