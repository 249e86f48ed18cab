/*
 * Collects a user name, password, optional domain and a save-password choice. OK is enabled only
 * while both the user name and the password are non-empty. ShowDomain and any DoRegister handlers
 * are read when the form loads, so they must be set before it is shown; the register link appears
 * only if a handler is attached by then.
 */
using BriveVik.Easymap.Publisher.Properties;
using BriveVik.Theming.Winforms;
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    public partial class frmLoginCredentials : Form
    {
        public frmLoginCredentials()
        {
            InitializeComponent();
        }

        private void frmLoginCredentials_Load(object sender, EventArgs e)
        {
            AmbientColorTheming.ApplyColorScheme(
                this,
                ApplyColorSchemeArgs.UnthemedDialogDefault(this)
                );

            // Visibility reflects only the handlers attached at load time.
            lnkRegister.Visible = (DoRegister != null);

            pnlDomain.Visible = this.ShowDomain;
            // When the domain panel is shown, the user-name label is replaced with a resource
            // text.
            if (this.ShowDomain) this.Benutzername.Text = Resources.Benutzername;

            ValidateData();
            // A prefilled user name sends focus straight to the password box.
            if (!string.IsNullOrEmpty(txtUsername.Text))
                this.ActiveControl = txtPassword;
        }

        public string UserName { get { return txtUsername.Text; } set { txtUsername.Text = value; } }
        public string Password { get { return txtPassword.Text; } set { txtPassword.Text = value; } }
        public bool SavePassword { get { return chkSave.Checked; } set { chkSave.Checked = value; } }
        public string Domain { get { return txtDomain.Text; } set { txtDomain.Text = value; } }
        public bool ShowDomain { set; get; }
        public event EventHandler DoRegister;

        /// <summary>
        /// Called from both text-change handlers so the OK state always follows the current input.
        /// </summary>
        public void ValidateData()
        {
            btnOk.Enabled = (
                !string.IsNullOrEmpty(txtPassword.Text) &&
                !string.IsNullOrEmpty(txtUsername.Text)
                );
        }

        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }
        private void lnkRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (DoRegister != null)
            {
                DoRegister(this, e);
            }
        }
    }
}
