namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal.Views
{
    partial class frmBrowser
    {
        private System.ComponentModel.IContainer components = null;

        private BriveVik.Common.Webbrowser.WebbrowserControl webbrowserControl;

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
            this.webbrowserControl = new BriveVik.Common.Webbrowser.WebbrowserControl();
            this.SuspendLayout();
            // 
            // webbrowserControl
            // 
            this.webbrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webbrowserControl.Location = new System.Drawing.Point(0, 0);
            this.webbrowserControl.Name = "webbrowserControl";
            this.webbrowserControl.Size = new System.Drawing.Size(988, 566);
            this.webbrowserControl.TabIndex = 0;
            this.webbrowserControl.UseContextMenu = true;
            this.webbrowserControl.Load += new System.EventHandler(this.WebbrowserControl_Load);
            // 
            // frmBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(988, 566);
            this.Controls.Add(this.webbrowserControl);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "frmBrowser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmBrowser";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmBrowser_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
