/*
 * Converts a dialog result, plus an optional request to go back, into a wizard navigation choice.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
    public static class WizardNavigationOptionsExtensions
    {
        public static WizardNavigationOptions ToWizardNavigationOptions(this DialogResult dr)
        {
            return ToWizardNavigationOptions(dr, false);
        }

        public static WizardNavigationOptions ToWizardNavigationOptions(this DialogResult dr, bool backRequested)
        {
            // Back is checked first, so it wins even when the result is OK.
            if(backRequested)
                return WizardNavigationOptions.Back;

            // Every result other than OK, including Cancel and None, maps to Cancel.
            if(dr != DialogResult.OK)
                return WizardNavigationOptions.Cancel;

            return WizardNavigationOptions.Finish;
        }
    }
}
