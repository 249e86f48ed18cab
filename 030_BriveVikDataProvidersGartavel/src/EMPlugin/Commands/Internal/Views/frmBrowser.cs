using System;
using System.Windows.Forms;

using BriveVik.B2BSelect.Models;

using BriveVik.Common.Webbrowser;

using BriveVik.Data.Providers.Gartavel.Properties;


namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal.Views
{
    /// <summary>
    /// Shows the B2BSelect shop (address from the setting B2BSelectEntryUrl). The page reads the
    /// selection and the login through WebScriptingObject and reports the purchase back through
    /// Leave, which closes the form with OK on success.
    /// </summary>
    public partial class frmBrowser : Form, IBrowserScriptable
    {
        public frmBrowser()
        {
            InitializeComponent();

            // Needs the control created by InitializeComponent, so it must stay after that call.
            webbrowserControl.InitializeWebView2CachePath();
        }

        #region Implementation of IBrowserScriptable interface

        public QueryModel Selection   { get; set; }
        public string     Username    { get; set; }
        public string     Password    { get; set; }
        public Guid       CartID      { get; set; }
        public Guid       SelectionID { get; set; }
        public int        Count       { get; set; }
        #endregion //Implementation of IBrowserScriptable interface

        #region Event handlers

        private void WebbrowserControl_Load(object sender, EventArgs e)
        {
            WebScriptingObject webContent = new WebScriptingObject(this);

            // Assigned before Navigate so the entry page can reach this form's properties from its
            // first load.
            webbrowserControl.ObjectForScripting = webContent;
            webbrowserControl.Navigate(new Uri(Settings.Default.B2BSelectEntryUrl, UriKind.RelativeOrAbsolute));
        }

        private void FrmBrowser_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the browser control as soon as the form closes.
            webbrowserControl.Dispose();
        }
        #endregion //Event handlers
    }
}
