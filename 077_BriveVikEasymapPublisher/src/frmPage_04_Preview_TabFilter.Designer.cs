using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


namespace BriveVik.Easymap.Publisher
{
    partial class frmPage_04_Preview_TabFilter
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        [DebuggerStepThrough()]
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_04_Preview_TabFilter));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelAffectedMaps = new System.Windows.Forms.Panel();
            this.lblTabelCaption = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // panelAffectedMaps
            // 
            resources.ApplyResources(this.panelAffectedMaps, "panelAffectedMaps");
            this.panelAffectedMaps.Name = "panelAffectedMaps";
            // 
            // lblTabelCaption
            // 
            resources.ApplyResources(this.lblTabelCaption, "lblTabelCaption");
            this.lblTabelCaption.Name = "lblTabelCaption";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // frmPage_04_Preview_TabFilter
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTabelCaption);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panelAffectedMaps);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPage_04_Preview_TabFilter";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmPage_04_Preview_TabFilter_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Panel panel1;
        private Button btnOk;
        private Panel panelAffectedMaps;
        private Label lblTabelCaption;
        private Label label1;
    }
}
