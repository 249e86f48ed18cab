/*
 * Forwards accordion open and close to a Wizard.WizardPage's Activate and Deactivate; any other
 * control is ignored.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers.AccordionClasses.Internal
{
    static class WizardPageSpecific
    {
        public static void OpenWizardPageContent(Control c)
        {
            var wc = c as Wizard.WizardPage;
            if (wc == null)
            {
                return;
            }
            wc.Activate();
        }

        public static void CloseWizardPageContent(Control c)
        {
            var wc = c as Wizard.WizardPage;
            if (wc == null)
            {
                return;
            }
            wc.Deactivate();
        }
    }
}
