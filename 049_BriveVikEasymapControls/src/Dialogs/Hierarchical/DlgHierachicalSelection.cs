using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Grunddialog der hierarchischen Auswahl (Markieren nach Liste, Inseldarstellung).
    /// Der Dialog hat eine Seite; welche, bestimmt die abgeleitete Klasse über <see cref="CreatePage"/>.
    /// </summary>
    public abstract class DlgHierachicalSelection : WizardDialog
    {
        private readonly PageHierachicalSelection m_page;

        protected DlgHierachicalSelection()
        {
            AutoFillCaption = true;

            m_page = CreatePage();
            Pages.Add(m_page);
            ApplyPageCaption = true;
            UsePageCaptionAsTitle = true;
        }

        /// <summary>
        /// Die Auswahlseite, die der Dialog zeigt.
        /// </summary>
        public PageHierachicalSelection PageHierachicalSelection
        {
            get { return m_page; }
        }

        /// <summary>
        /// Erzeugt die Auswahlseite des Dialogs; wird einmal im Konstruktor aufgerufen.
        /// </summary>
        protected abstract PageHierachicalSelection CreatePage();
    }
}
