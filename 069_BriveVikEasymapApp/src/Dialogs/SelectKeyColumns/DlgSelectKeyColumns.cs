/*
 * Single-page wizard hosting PageSelectKeyColumns under a constant header with the key-column
 * title, description and key image. The page is exposed so callers can fill it before showing the
 * dialog.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.AppHelper;
using System.Drawing;
using BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Dialogs.SelectKeyColumns
{
    public class DlgSelectKeyColumns : WizardDialog
    {
        PageSelectKeyColumns m_page;

        public PageSelectKeyColumns PageSelectKeyColumns => m_page;

        public DlgSelectKeyColumns(): base ()
        {
            Icon = ApplicationIcon.Icon;
            // The caption is set by hand below, from Title.
            AutoFillCaption = false; //manuell
            ConstantHeader = true;

            Title = Dialogs_Resources.AuswahlDerSchluesselspalten;
            Description = Dialogs_Resources.DescAuswahlDerSchluesselspalten;
            CaptionImage = Resources.Schluessel_Wiz;
            Caption = Title;

            m_page = new PageSelectKeyColumns();
            // No cancel button is offered, neither on the page nor on the dialog.
            m_page.ShowCancel = false;
            Pages.Add(m_page);

            //be "weizardly"
            WizardMode = WizardModes.kWizard;

            //und weiter, weiter, fertig
            AbbrechenButton.Visible = false;
        }
    }
}
