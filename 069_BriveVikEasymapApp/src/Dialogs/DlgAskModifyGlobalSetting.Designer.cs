using System;
using System.Drawing;

namespace BriveVik.Easymap.App.Dialogs
{
    partial class DlgAskModifyGlobalSetting
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAskModifyGlobalSetting));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.chkDocument = new System.Windows.Forms.CheckBox();
            this.chkGlobal = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
            this.lblTitle.Name = "lblTitle";
            // 
            // chkDocument
            // 
            resources.ApplyResources(this.chkDocument, "chkDocument");
            this.chkDocument.Checked = true;
            this.chkDocument.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDocument.Name = "chkDocument";
            this.chkDocument.UseVisualStyleBackColor = true;
            // 
            // chkGlobal
            // 
            resources.ApplyResources(this.chkGlobal, "chkGlobal");
            this.chkGlobal.Checked = true;
            this.chkGlobal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkGlobal.Name = "chkGlobal";
            this.chkGlobal.UseVisualStyleBackColor = true;
            // 
            // DlgAskModifyGlobalSetting
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkGlobal);
            this.Controls.Add(this.chkDocument);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAskModifyGlobalSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgAskModifyGlobalSetting_FormClosing);
            this.Load += new System.EventHandler(this.DlgAskModifyGlobalSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        protected System.Windows.Forms.CheckBox chkDocument;
        protected System.Windows.Forms.CheckBox chkGlobal;
        private System.Windows.Forms.Label lblTitle;

        static bool DefaultDocument = true;
        static bool DefaultGlobal = true; 
    }
}
