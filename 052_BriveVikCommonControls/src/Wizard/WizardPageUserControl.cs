using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
    public class WizardPageUserControl : UserControl, IValidatingHost, IValidatingClient, IWizardPageControl
    {
        #region constructor/destructor

        public WizardPageUserControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the handlers drops references held by subscribers, so a disposed page
            // raises no further events.
            Apply = null;
            PageActivating = null;
            ValidatingPage = null;

            if(disposing)
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion constructor/destructor

        #region IValidatingHost Members

        /// <summary>
        /// Validate all included client child controls.
        /// </summary>
        /// <param name="messageAllowed">true to display a warning message on failed validation, else do not display a message box</param>
        /// <returns>true if validation succeeds (no child control can be found
        ///    implementing the <see cref="BriveVik.Common.Controls.Wizard.IValidatingClient"/>
        ///    interface or all found implementations pass validation), else false)</returns>
        public bool ValidatePage(bool messageAllowed)
        {
            // Validation is handed to the nearest ancestor that is itself a validating host, so
            // only the outermost host raises ValidatingPage; this control's own handlers run only
            // when no such ancestor exists.
            Control curParent;
            for(curParent = Parent; curParent != null; curParent = curParent.Parent)
            {
                if(curParent is IValidatingHost)
                    return ((IValidatingHost) curParent).ValidatePage(messageAllowed);
            }

            // Any handler of this control or of a child client can set Cancel to fail validation;
            // with no handlers the page passes.
            var e = new CancelEventArgs();
            ((IValidatingClient) this).FireValidatingPage(this, e);
            if(!e.Cancel)
                ValidateClients(this, e);
            return !e.Cancel;
        }

        private static void ValidateClients(Control parent, CancelEventArgs e)
        {
            foreach(Control child in parent.Controls)
            {
                if(e.Cancel)
                    return;
                var client = child as IValidatingClient;
                if(client != null)
                    client.FireValidatingPage(child, e);
                ValidateClients(child, e);
            }
        }

        void IValidatingClient.FireValidatingPage(object sender, CancelEventArgs e)
        {
            if(ValidatingPage != null)
                ValidatingPage(sender, e);
        }

        public event CancelEventHandler ValidatingPage;

        #endregion

        #region IWizardPageControl Members

        public event EventHandler PageActivating;

        void IWizardPageControl.FirePageActivating(object sender, EventArgs e)
        {
            if(PageActivating != null)
                PageActivating(sender, e);
        }

        /// <summary>
        /// Handlers may set Cancel to refuse applying the page.
        /// </summary>
        public event CancelEventHandler Apply;

        void IWizardPageControl.FireApply(object sender, CancelEventArgs e)
        {
            if(Apply != null)
                Apply(sender, e);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageUserControl));
            SuspendLayout();
            // 
            // WizardPageUserControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "WizardPageUserControl";
            ResumeLayout(false);
        }

        #endregion
    }
}
