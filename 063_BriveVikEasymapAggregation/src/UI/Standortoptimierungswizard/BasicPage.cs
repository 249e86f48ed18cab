using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
    public partial class BasicPage : WizardPageWithHelp
    {
        public BasicPage()
        {
            InitializeComponent();
        }

        protected Standortoptimierungswizard Standortoptimierungswizard
        {
            get
            {
                return ParentWizard as Standortoptimierungswizard;
            }
        }

        protected virtual void OnEnterPage()
        {
        }

        protected virtual void OnExitPage()
        {
        }

        protected virtual bool OnCheckCanExitPage(bool allowUI)
        {
            return true;
        }

        protected override void OnPageActivating()
        {
            base.OnPageActivating();

            OnEnterPage();
        }

        /// <summary>
        /// After a successful Finish, keeps advancing through the wizard's next pages, calling Next
        /// on each, until no next page remains.
        /// </summary>
        protected override bool OnPageApply(WizardPage.ApplyReasons r)
        {
            if (!base.OnPageApply(r))
                return false;

            // Cancel skips the exit check and OnExitPage, so nothing on the page is applied.
            if (r == WizardPage.ApplyReasons.Cancel)
                return true;

            if (!OnCheckCanExitPage(true))
                return false;

            OnExitPage();

            // The next pages only: this page is the active one while its own Finish runs (calling Next on it
            // again would check and leave it twice). A plain Next goes on to one page, as the wizard moves.
            if (r == WizardPage.ApplyReasons.PreferredNext)
                while (ParentWizard.NextPage != null)
                {
                    ParentWizard.ActivePage = ParentWizard.NextPage;
                    ParentWizard.ActivePage.Next();
                }
            return true;
        }
    }
}
