using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Content of the login drop-down of the wizard pages: shows who is logged in at which server.
    /// </summary>
    public class ToolStripLoginControl : UserControl
    {
        private readonly Label lblUser;
        private readonly Label lblEmail;
        private readonly Label lblServer;

        public ToolStripLoginControl()
        {
            Padding = new Padding(8);
            BackColor = SystemColors.Window;
            Size = new Size(260, 80);

            lblServer = new Label { Dock = DockStyle.Top, AutoEllipsis = true, Height = 20, ForeColor = SystemColors.GrayText };
            lblEmail = new Label { Dock = DockStyle.Top, AutoEllipsis = true, Height = 20 };
            lblUser = new Label { Dock = DockStyle.Top, AutoEllipsis = true, Height = 22, Font = new Font(Font, FontStyle.Bold) };

            Controls.Add(lblServer);
            Controls.Add(lblEmail);
            Controls.Add(lblUser);
        }

        /// <summary>
        /// The wizard whose current login is shown.
        /// </summary>
        public frmWizard Wizard { get; set; }

        /// <summary>
        /// Fills the labels from the credentials of the current login.
        /// </summary>
        public void SetUserProfileContent()
        {
            var credentials = Wizard?.CurrentEVAccess?.Credentials;
            if (credentials == null)
            {
                lblUser.Text = string.Empty;
                lblEmail.Text = string.Empty;
                lblServer.Text = string.Empty;
                return;
            }

            var profile = credentials.UserProfile;
            string name = profile == null ? null : (profile.FirstName + " " + profile.LastName).Trim();
            lblUser.Text = string.IsNullOrEmpty(name) ? credentials.Username : name;
            lblEmail.Text = profile?.Email ?? string.Empty;
            lblServer.Text = credentials.Server ?? string.Empty;
        }
    }
}
