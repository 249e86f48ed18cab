/*
 * Shows an embedded browser that opens Url when the form loads. The page reports back through the
 * script object's SetError or SetToken, which store Error, Token and Upn and close the dialog with
 * Abort or OK. Url must be set before the form is shown.
 */
using BriveVik.Theming.Winforms;
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    public partial class frmOAuthLogin : Form
    {
        public frmOAuthLogin()
        {
            InitializeComponent();

            browser.InitializeWebView2CachePath();
            browser.IsWebBrowserContextMenuEnabled = false;
        }

        public string Url { get; set; }
        public string Error { get; set; }
        public string Token { get; set; }
        public string Upn { get; set; }

        private void frmOAuthLogin_Load(object sender, EventArgs e)
        {
            Theming.Winforms.AmbientColorTheming.ApplyColorScheme(
                this,
                ApplyColorSchemeArgs.UnthemedDialogDefault(this)
                );

            // The script object must be attached before navigation so the page can call it.
            browser.ObjectForScripting = new ScriptObject(this);
            browser.Navigate(this.Url);
        }

        /// <summary>
        /// COM-visible so the hosted page's script can call into it; each call is forwarded to the
        /// owning form.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public class ScriptObject
        {
            private frmOAuthLogin _Frm;
            public ScriptObject(frmOAuthLogin frm)
            {
                _Frm = frm;
            }
            public void SetError(string error) { _Frm.SetError(error); }
            public void SetToken(string token, string upn) { _Frm.SetToken(token, upn); }
        }

        /// <summary>
        /// Error results clear any earlier token and UPN, so callers read either an error or a
        /// token, never both.
        /// </summary>
        private void SetError(string error)
        {
            this.Error = error;
            this.Token = null;
            this.Upn = null;
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        private void SetToken(string token, string upn)
        {
            this.Error = null;
            this.Token = token;
            this.Upn = upn;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
