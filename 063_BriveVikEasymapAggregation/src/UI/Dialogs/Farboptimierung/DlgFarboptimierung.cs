/*
 * Shows a single PageFarboptimierung in an OK/Cancel wizard titled with the page caption. The page
 * property lets callers read its settings after the dialog closes.
 */
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Farboptimierung
{
    public class DlgFarboptimierung: WizardDialog
    {
        PageFarboptimierung m_page = new PageFarboptimierung();
        public DlgFarboptimierung()
        {
            Pages.Add(m_page);
            WizardMode = WizardModes.OKCancel;

            UsePageCaptionAsTitle = true;
            Caption = m_page.Caption;
        }
        public PageFarboptimierung PageFarboptimierung
        {
            get
            {
                return m_page;
            }
        }
    }
}
