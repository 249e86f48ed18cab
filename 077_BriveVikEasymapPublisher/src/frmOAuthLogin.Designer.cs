namespace BriveVik.Easymap.Publisher
{
    partial class frmOAuthLogin
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.browser = new BriveVik.Common.Webbrowser.WebbrowserControl();
            this.SuspendLayout();
            // 
            // browser
            // 
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 22);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(582, 621);
            this.browser.TabIndex = 0;
            this.browser.UseContextMenu = true;
            // 
            // frmOAuthLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(582, 621);
            this.Controls.Add(this.browser);
            this.MinimumSize = new System.Drawing.Size(200, 212);
            this.Name = "frmOAuthLogin";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login";
            this.Load += new System.EventHandler(this.frmOAuthLogin_Load);
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Webbrowser.WebbrowserControl browser;
    }
}
