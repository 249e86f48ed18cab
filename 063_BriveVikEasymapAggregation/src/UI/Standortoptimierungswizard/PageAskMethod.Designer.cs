using BriveVik.Common.Controls;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
    partial class PageAskMethod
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskMethod));
            this.btnStandorteGenerieren = new BriveVik.Common.Controls.CommandLink();
            this.btnStandortePositionieren = new BriveVik.Common.Controls.CommandLink();
            this.btnStandorteMatchen = new BriveVik.Common.Controls.CommandLink();
            this.SuspendLayout();
            // 
            // btnStandorteGenerieren
            // 
            resources.ApplyResources(this.btnStandorteGenerieren, "btnStandorteGenerieren");
            this.btnStandorteGenerieren.Name = "btnStandorteGenerieren";
            this.btnStandorteGenerieren.Click += new System.EventHandler(this.btnStandorteGenerieren_Click);
            // 
            // btnStandortePositionieren
            // 
            resources.ApplyResources(this.btnStandortePositionieren, "btnStandortePositionieren");
            this.btnStandortePositionieren.Name = "btnStandortePositionieren";
            this.btnStandortePositionieren.Click += new System.EventHandler(this.btnStandortePositionieren_Click);
            // 
            // btnStandorteMatchen
            // 
            resources.ApplyResources(this.btnStandorteMatchen, "btnStandorteMatchen");
            this.btnStandorteMatchen.Name = "btnStandorteMatchen";
            this.btnStandorteMatchen.Click += new System.EventHandler(this.btnStandorteMatchen_Click);
            // 
            // PageAskMethod
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnStandorteMatchen);
            this.Controls.Add(this.btnStandortePositionieren);
            this.Controls.Add(this.btnStandorteGenerieren);
            this.Name = "PageAskMethod";
            this.LtHelpProviderEntry = "StdoOptPageAskMethod";
            this.ResumeLayout(false);

        }

        #endregion

        private Common.Controls.CommandLink btnStandorteGenerieren;
        private CommandLink btnStandortePositionieren;
        private CommandLink btnStandorteMatchen;
    }
}
