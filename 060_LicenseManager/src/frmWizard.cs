using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using Resources = LicenseManager.Properties.Resources;

namespace LicenseManager
{
    /// <summary>
    /// The licence wizard: the entry of a licence when none is stored, and the licence summary
    /// with one Close button. KeyPreview lets the page see Ctrl+E through the form's KeyDown.
    /// </summary>
    public class frmWizard : WizardDialog
    {
        public frmWizard()
        {
            KeyPreview = true;
            Title = string.Format(Resources.ApplicationTitle, Application.ProductName);
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;

            AddPage(new PageEnterLicense());
            AddPage(new PageLicenseSummary());

            // Started without a licence, for entering one ("Lizenz eingeben"): the entry page
            // comes first; otherwise the summary is shown with one Close button.
            if (App.CurrentLicense == null && !App.IsNewLicense)
                return;
            InitialPage = Pages["PageLicenseSummary"];
            SetShowCloseOnly();
        }

        protected override bool DefaultShowInTaskbar
        {
            get { return true; }
        }
    }
}
