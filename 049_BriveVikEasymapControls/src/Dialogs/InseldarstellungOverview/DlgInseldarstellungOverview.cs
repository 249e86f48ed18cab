/*
 * Wraps one PageInseldarstellungOverview in a wizard dialog in single-page mode with only a close
 * button, using the application icon and the Inseldarstellung caption image.
 */
using BriveVik.Common.AppHelper;
using BriveVik.Common.Controls.Wizard;

using BriveVik.Common.Help;
using System.Drawing;

namespace BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview
{
    public class DlgInseldarstellungOverview : WizardDialog
    {
        PageInseldarstellungOverview m_page;

        public PageInseldarstellungOverview PageInseldarstellungOverview
        {
            get
            {
                return m_page;
            }
        }
        public DlgInseldarstellungOverview()
        {
            Icon = ApplicationIcon.Icon;
            AutoFillCaption = true;

            // The page is created once and kept in m_page, so the property returns the same
            // instance that was added to Pages.
            m_page = new PageInseldarstellungOverview();

            Pages.Add(m_page);

            WizardMode = WizardModes.Single;
            SetShowCloseOnly();
            CaptionXamlImageDefinition = Common.Resources.Inseldarstellung;
            ApplyPageCaption = true;
        }
    }
}
