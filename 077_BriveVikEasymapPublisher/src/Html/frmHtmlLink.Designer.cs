using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Easymap.Publisher.Html
{
    partial class frmHtmlLink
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHtmlLink));
            this.label1 = new System.Windows.Forms.Label();
            this.txtLinkDesc = new System.Windows.Forms.TextBox();
            this.btnAddLink = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtLinkHref = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbLinkTarget = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtLinkDesc
            // 
            resources.ApplyResources(this.txtLinkDesc, "txtLinkDesc");
            this.txtLinkDesc.Name = "txtLinkDesc";
            // 
            // btnAddLink
            // 
            resources.ApplyResources(this.btnAddLink, "btnAddLink");
            this.btnAddLink.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAddLink.Name = "btnAddLink";
            this.btnAddLink.UseVisualStyleBackColor = true;
            this.btnAddLink.Click += new System.EventHandler(this.btnAddLink_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtLinkHref
            // 
            resources.ApplyResources(this.txtLinkHref, "txtLinkHref");
            this.txtLinkHref.Name = "txtLinkHref";
            this.txtLinkHref.Leave += new System.EventHandler(this.txtLinkHref_Leave);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbLinkTarget
            // 
            resources.ApplyResources(this.cbLinkTarget, "cbLinkTarget");
            this.cbLinkTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLinkTarget.FormattingEnabled = true;
            this.cbLinkTarget.Items.AddRange(new object[] {
            resources.GetString("cbLinkTarget.Items"),
            resources.GetString("cbLinkTarget.Items1"),
            resources.GetString("cbLinkTarget.Items2"),
            resources.GetString("cbLinkTarget.Items3")});
            this.cbLinkTarget.Name = "cbLinkTarget";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAddLink);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbLinkTarget);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.txtLinkDesc);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.txtLinkHref);
            this.panel2.Controls.Add(this.label2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // frmHtmlLink
            // 
            this.AcceptButton = this.btnAddLink;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHtmlLink";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmHtmlLink_FormClosing);
            this.Load += new System.EventHandler(this.frmHtmlLink_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Label label1;
        private TextBox txtLinkDesc;
        private Button btnAddLink;
        private Button btnCancel;
        private Label label2;
        private TextBox txtLinkHref;
        private Label label3;
        private ComboBoxPlus cbLinkTarget;
        private Panel panel1;
        private Panel panel2;
    }
}
