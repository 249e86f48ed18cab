/*
 * Lets the user pick a server and its stored credentials from a combo box, which also accepts a
 * typed address. Load binds AvailableCredentials and shows the preselected entry. Typing text that
 * differs from the selected entry's server drops the selection and looks up a matching entry in
 * the wizard's credential list. OK checks the address through the wizard's access object, creates
 * credentials for a new typed server, and sets DialogResult only when the form may close. The edit
 * and delete links and Ctrl+L open the login dialog, clear stored login data or log out of OAuth.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Publisher.Model.Login;

namespace BriveVik.Easymap.Publisher
{
    public class frmServerSelection : Form
    {
        #region Fields (1) 

        /// <summary>
        /// Cleared when OK finds no usable entry; while false, FormClosing blocks any close that
        /// carries DialogResult.OK.
        /// </summary>
        private bool CanClose = true;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider;
        private System.Windows.Forms.FlowLayoutPanel panelLogon;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lnkEdit;
        private System.Windows.Forms.Label lblEdit;
        private System.Windows.Forms.LinkLabel lnkDelete;
        private System.Windows.Forms.Panel panel1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbServers;
        private System.Windows.Forms.Label label1;

        #endregion Fields  

        #region Constructors (1) 

        public frmServerSelection()
        {
            InitializeComponent();
        }

        #endregion Constructors  

        #region Properties (3) 

        /// <summary>
        /// Holds the preselection on input and the chosen entry on output. For a typed address it
        /// can be a new Credentials that is not in AvailableCredentials.
        /// </summary>
        public Credentials SelectedCredential { get; set; }

        /// <summary>
        /// Must be non-null before Load, which binds a snapshot via ToArray; later changes to the
        /// list are not shown.
        /// </summary>
        public List<Credentials> AvailableCredentials { get; set; }

        /// <summary>
        /// Owner for the error message, and source of CurrentEVAccess for URL checks and credential
        /// lookup.
        /// </summary>
        public frmWizard Wizard { get; set; }

        #endregion Properties  

        #region Methods (8) 

        // Private Methods (8) 

        private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Load disables the combo while binding, so the index changes caused by binding do not
            // overwrite SelectedCredential here.
            if (!cmbServers.Enabled)
            {
                return;
            }
            SelectedCredential = (Credentials)cmbServers.SelectedItem;
            SelectCredentials(SelectedCredential);
        }

        private void frmServerSelection_Load(object sender, EventArgs e)
        {
            // cmbServers muss vorher disabled werden, sonst wird das auswaehlen faelschlicherweise true
            cmbServers.Enabled = false;
            try
            {
                cmbServers.DataSource = AvailableCredentials.ToArray();
                cmbServers.DisplayMember = "Server";
                cmbServers.SelectedItem = SelectedCredential;
                this.SelectCredentials(SelectedCredential);
            }
            finally
            {
                // The combo is re-enabled in finally, so selection handling resumes even if
                // binding throws.
                cmbServers.Enabled = true;
            }
        }

        private void frmServerSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close can be blocked; Cancel and the window's close box always close.
            e.Cancel = !CanClose && DialogResult == DialogResult.OK;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cmbServers.Text))
            {
                CanClose = false;
                MessageBox.Show(Wizard, Properties.Resources.BitteWaehlenSieEinenServerAus, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var policy = (Credentials)cmbServers.SelectedItem;
                var isValid = false || policy != null;
                // Typed text matching no entry becomes a new credential with SavePassword and
                // OpenInBrowser set, but only if the URL check passes; otherwise policy stays
                // null.
                if (policy == null)
                {
                    var server = cmbServers.Text;
                    isValid = Wizard.CurrentEVAccess.IsValidUrl(server);
                    if (isValid)
                    {
                        Credentials c = new Credentials();
                        c.Server = server;
                        c.SavePassword = true;
                        c.OpenInBrowser = true;
                        policy = c;
                    }
                }
                else
                {
                    isValid = Wizard.CurrentEVAccess.IsValidUrl(policy.Server);
                }
                if (!isValid)
                {
                    errorProvider.SetError(cmbServers, Properties.Resources.BitteGebenSieEineKorrekteServeradresseAn);
                }
                else
                {
                    errorProvider.SetError(cmbServers, "");
                }
                // CanClose is true for any listed entry, even one whose URL fails the check, in
                // which case the error mark is set as the form closes. A typed invalid address
                // leaves policy null, so the form stays open showing the error.
                SelectedCredential = policy;
                CanClose = isValid || SelectedCredential != null;
            }
            // The result is set here, after the check: Mono raises FormClosing as soon as a button's
            // DialogResult is set, before its Click handler runs.
            if (CanClose)
            {
                DialogResult = DialogResult.OK;
            }

        }


        #endregion Methods  

        private void cmbServers_TextChanged(object sender, EventArgs e)
        {
            var p = (Credentials)cmbServers.SelectedItem;
            if (p != null)
            {
                if (p.Server != cmbServers.Text)
                {
                    // Dropping the selection clears the combo's text; the edited text and its caret are put back.
                    string text = cmbServers.Text;
                    // Assigning SelectedItem resets the combo's text, so the typed text and caret
                    // position are saved first.
                    int caret = cmbServers.SelectionStart;
                    cmbServers.SelectedItem = null;
                    cmbServers.Text = text;
                    cmbServers.SelectionStart = caret;
                }
            }
            if (cmbServers.SelectedItem == null)
            {
                var sr = new Credentials() { Server = cmbServers.Text };
                // The lookup uses the wizard's current credential list, not the
                // AvailableCredentials property bound at Load.
                foreach (var w in Wizard.CurrentEVAccess.AvailableCredentials)

                {
                    if (w.Equals(sr))
                    {
                        cmbServers.SelectedItem = w;
                        break;
                    }
                }
            }
            if (cmbServers.SelectedItem == null)
            {
                SelectCredentials(null);

            }
        }

        /// <summary>
        /// A null credential gives an empty user name, which hides the logon panel, and shows the
        /// edit link. For OAuth credentials the edit link and its label are hidden.
        /// </summary>
        private void SelectCredentials(Credentials c)
        {
            var username = (c == null ? "" : c.Username);
            var server = (c == null ? "" : c.Server);

            lblUser.Text =  username;
            panelLogon.Visible = !string.IsNullOrEmpty(username);
            lnkEdit.Visible = (c==null || !c.OAuth ) ;
            lblEdit.Visible = (c == null || !c.OAuth);

            this.SelectedCredential = c;
        }

        private void lnkEdit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var c = (Credentials)cmbServers.SelectedItem;
            if (c == null)
            {
                return;
            }
            {
                // The login dialog works on c itself; the labels are then refreshed from it.
                frmPage_01_Login.ShowLoginDialog(Wizard, c, null);
                SelectCredentials(c);
            }
        }

        private void lnkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var c = (Credentials)cmbServers.SelectedItem;
            if (c == null)
            {
                return;
            }
            // Clears stored login data but keeps the entry in the list with its server.
            c.Password = null;
            c.Username = null;
            c.SavePassword = true;
            c.AccessToken = null;


            // A null e marks a call from Ctrl+L, which opens the OAuth logout dialog even for
            // credentials that are not OAuth.
            if (e==null || c.OAuth )
            {
                frmPage_01_Login.ShowOAuthLogoutDialog(this, c);
            }

            SelectCredentials(c);
        }

        private void frmServerSelection_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is true, so the form gets Ctrl+L before the focused control does.
            if (e.Control && e.KeyCode == Keys.L)
            {
                e.Handled = true;
                var c = ((Credentials)this.cmbServers.SelectedItem);
                if (c != null)
                {
                    lnkDelete_LinkClicked(this, null);
                }
                else
                {
                    // Without a selected entry, the logout dialog gets a temporary credential
                    // holding only the typed server.
                    frmPage_01_Login.ShowOAuthLogoutDialog(this, new Credentials() { Server = cmbServers.Text });
                }
               
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOk has no DialogResult of its own; btnOk_Click sets the form's DialogResult only
        /// after validation, while btnCancel closes with Cancel directly.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmServerSelection));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.errorProvider = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbServers = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label1 = new System.Windows.Forms.Label();
            this.panelLogon = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lnkEdit = new System.Windows.Forms.LinkLabel();
            this.lblEdit = new System.Windows.Forms.Label();
            this.lnkDelete = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelLogon.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            this.errorProvider.XamlImageDefinition = resources.GetString("errorProvider.XamlImageDefinition");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbServers);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // cmbServers
            // 
            this.cmbServers.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbServers.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            resources.ApplyResources(this.cmbServers, "cmbServers");
            this.cmbServers.FormattingEnabled = true;
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndexChanged += new System.EventHandler(this.cmbServers_SelectedIndexChanged);
            this.cmbServers.TextChanged += new System.EventHandler(this.cmbServers_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panelLogon
            // 
            resources.ApplyResources(this.panelLogon, "panelLogon");
            this.panelLogon.Controls.Add(this.lblUsername);
            this.panelLogon.Controls.Add(this.lblUser);
            this.panelLogon.Controls.Add(this.label2);
            this.panelLogon.Controls.Add(this.lnkEdit);
            this.panelLogon.Controls.Add(this.lblEdit);
            this.panelLogon.Controls.Add(this.lnkDelete);
            this.panelLogon.Name = "panelLogon";
            // 
            // lblUsername
            // 
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Name = "lblUsername";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.panelLogon.SetFlowBreak(this.lblUser, true);
            this.lblUser.Name = "lblUser";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lnkEdit
            // 
            resources.ApplyResources(this.lnkEdit, "lnkEdit");
            this.lnkEdit.Name = "lnkEdit";
            this.lnkEdit.TabStop = true;
            this.lnkEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEdit_LinkClicked);
            // 
            // lblEdit
            // 
            resources.ApplyResources(this.lblEdit, "lblEdit");
            this.lblEdit.Name = "lblEdit";
            // 
            // lnkDelete
            // 
            resources.ApplyResources(this.lnkDelete, "lnkDelete");
            this.lnkDelete.Name = "lnkDelete";
            this.lnkDelete.TabStop = true;
            this.lnkDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDelete_LinkClicked);
            // 
            // frmServerSelection
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.panelLogon);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmServerSelection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmServerSelection_FormClosing);
            this.Load += new System.EventHandler(this.frmServerSelection_Load);
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmServerSelection_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelLogon.ResumeLayout(false);
            this.panelLogon.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
