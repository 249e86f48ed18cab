namespace BriveVik.Easymap.Publisher
{
    partial class frmWizard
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmWizard
            // 
            this.ApplyPageCaption = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 288);
            this.MinimumSize = new System.Drawing.Size(21, 143);
            this.Name = "frmWizard";
            this.Text = "frmWizard";
            this.PageDeactivating += new System.EventHandler(this.frmWizard_PageDeactivating);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWizard_FormClosed);
            this.Resize += new System.EventHandler(this.frmWizard_Resize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
