/*
 * Wizard page that, on load, enables finishing and clicks the parent wizard's Finish button at
 * once, so no input is taken.
 */
using BriveVik.Common.Controls.Wizard;
using System;

namespace BriveVik.Data.Providers.Common
{
    public class DummyPage : WizardPage
    {
        public DummyPage()
        {
            this.Load += DummyPage_Load;
        }

        private void DummyPage_Load(object sender, EventArgs e)
        {
            this.CanFinish = true;
            this.ParentWizard.FinishButton.PerformClick();
        }
    }
}
