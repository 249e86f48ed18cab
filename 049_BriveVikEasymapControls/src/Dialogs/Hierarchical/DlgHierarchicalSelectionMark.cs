using BriveVik.Common.Help;

using System.ComponentModel;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Dialog für das Markieren nach Liste. Es wird die Bildunterschrift geändert.
    /// 
    /// Alles andere spielt sich in PageHierarchicalSelectionMark ab.
    /// </summary>
    public class DlgHierarchicalSelectionMark : DlgHierachicalSelection
    {
        public DlgHierarchicalSelectionMark()
        {
            // Replaces the inherited caption image with the marking-by-list image.
            CaptionXamlImageDefinition = Properties.Resources.MarkierenNachListeXaml;
        }

        /// <summary>
        /// The page for marking by list; only the caption image differs in this dialog itself.
        /// </summary>
        protected override PageHierachicalSelection CreatePage()
        {
            return new PageHierarchicalSelectionMark();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgHierarchicalSelectionMark));
            SuspendLayout();
            // 
            // DlgHierarchicalSelectionMark
            // 
            resources.ApplyResources(this, "$this");
            Name = "DlgHierarchicalSelectionMark";
            ResumeLayout(false);
        }
    }
}
