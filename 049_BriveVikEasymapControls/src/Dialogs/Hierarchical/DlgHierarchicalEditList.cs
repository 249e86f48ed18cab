using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Dialog zum direkten Erfassen einer Filter-Liste. Er hat eine Seite,
    /// <see cref="PageHierarchicalEditList"/>; deren Caption und Bild übernimmt der Dialog.
    /// </summary>
    public class DlgHierarchicalEditList : WizardDialog
    {
        private readonly PageHierarchicalEditList m_page;

        public DlgHierarchicalEditList()
        {
            AutoFillCaption = true;

            m_page = new PageHierarchicalEditList();
            Pages.Add(m_page);
            ApplyPageCaption = true;
        }

        /// <summary>
        /// Die Erfassungsseite: Elements vor dem Anzeigen setzen, Result nach OK lesen.
        /// </summary>
        public PageHierarchicalEditList PageHierarchicalEditList
        {
            get { return m_page; }
        }
    }
}
