/*
 * Lets a wizard page hold a settable reference to a last WizardPage.
 */
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Publisher
{
    public interface ILastWizardPage
    {
        WizardPage LastPage { get; set; }
    }
}
