using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using Resources = LicenseManager.Properties.Resources;

namespace LicenseManager
{
    /// <summary>
    /// The licence wizard: shows the licence summary with one Close button. KeyPreview lets the
    /// page see Ctrl+E through the form's KeyDown.
    /// </summary>
    public class frmWizard : WizardDialog
    {
        public frmWizard()
        {
            KeyPreview = true;
            Title = string.Format(Resources.ApplicationTitle, Application.ProductName);
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;

            AddPage(new PageLicenseSummary());
            SetShowCloseOnly();
        }

        protected override bool DefaultShowInTaskbar
        {
            get { return true; }
        }
    }
}
