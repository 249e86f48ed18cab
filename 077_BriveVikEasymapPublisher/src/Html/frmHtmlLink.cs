using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Easymap.Publisher.Html
{
    public partial class frmHtmlLink : Form
    {
        #region Private Member

        /// <summary>
        /// Set by a failed check in btnAddLink_Click and read once by the FormClosing handler,
        /// which cancels that close and clears the flag.
        /// </summary>
        private bool hasError = false;

        #endregion Private Member

        #region Constructor

        public frmHtmlLink()
        {
            InitializeComponent();
            // Each pair holds the HTML target keyword as Key and a localized label as Value; the
            // Key is what goes into the snippet.
            List<KeyValuePair<string, string>> targets = new List<KeyValuePair<string, string>>();
            targets.Add(new KeyValuePair<string, string>("_blank", Properties.Resources.HtmlLinkTargetBlank));
            targets.Add(new KeyValuePair<string, string>("_parent", Properties.Resources.HtmlLinkTargetParent));
            targets.Add(new KeyValuePair<string, string>("_self", Properties.Resources.HtmlLinkTargetSelf));
            targets.Add(new KeyValuePair<string, string>("_top", Properties.Resources.HtmlLinkTargetTop));
            cbLinkTarget.DataSource = targets;
            cbLinkTarget.ValueMember = "Value";
            // Index zero preselects _blank.
            cbLinkTarget.SelectedIndex = 0;
        }

        #endregion Constructor

        #region Public Properties
        /// <summary>
        /// Null until an address passes both checks, then holds the generated markup.
        /// </summary>
        public string HTMLSnippet { get; private set; }

        #endregion Public Properties

        #region Event-Handler

        private void btnAddLink_Click(object sender, EventArgs e)
        {
            hasError = false;
            // check, if href is not empty
            if (string.IsNullOrEmpty(txtLinkHref.Text))
            {
                hasError = true;
                MessageBox.Show(this, Properties.Resources.HtmlLinkNoValue, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // check, if href is an valid url    
            if (!Uri.IsWellFormedUriString(txtLinkHref.Text, UriKind.Absolute))
            {
                // The button's DialogResult still starts a close after this return, so the flag is
                // what keeps the dialog open.
                hasError = true;
                MessageBox.Show(this, Properties.Resources.HtmlLinkNotValid, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // An empty description falls back to the address, which is non-empty here, so the link
            // text is never blank.
            string displayText = txtLinkDesc.Text;
            if (string.IsNullOrEmpty(txtLinkDesc.Text))
            {
                displayText = txtLinkHref.Text;
            }
            KeyValuePair<string, string> target = (KeyValuePair<string, string>)cbLinkTarget.SelectedItem;
            string html = Management.GenerateHTMLLink(txtLinkHref.Text, displayText, target.Key);
            HTMLSnippet = html;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            hasError = false;
            Close();
        }

        private void frmHtmlLink_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels a close that follows a failed check, then resets so the next close goes
            // through.
            e.Cancel = hasError;
            hasError = false;
        }

        private void txtLinkHref_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtLinkHref.Text))
                return;
            int schemeEnd = txtLinkHref.Text.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd > 0 && Uri.CheckSchemeName(txtLinkHref.Text.Substring(0, schemeEnd)))
                return;
            if (txtLinkHref.Text.IndexOf("http://") == 0)
                return;
            if (txtLinkHref.Text.IndexOf("https://") == 0)
                return;
            txtLinkHref.Text = "https://" + txtLinkHref.Text;
        }


        private void frmHtmlLink_Load(object sender, EventArgs e)
        {
            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.UnthemedDialogDefault(this));
        }

        #endregion Event-Handler        
    }
}
