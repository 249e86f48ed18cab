using BriveVik.Common.Help;
using System;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Dialog für das Inselmarkieren. Es hat zwei Unterschiede:
    /// 1. Die Seiten passen in die Reihenfolge
    /// 2. Es wird die Bildunterschrift geändert.
    /// 
    /// Alles andere spielt sich in PageHierarchicalSelectionInsel ab.
    /// </summary>
    [LTHelp("Dialog_Inseldarstellung_Gebietsauswahl")]
    public class DlgHierarchicalSelectionInsel : DlgHierachicalSelection
    {
        public DlgHierarchicalSelectionInsel()
        {
            CaptionXamlImageDefinition = Common.Resources.Inseldarstellung;
        }

        /// <summary>
        /// Adds nothing beyond the base loading.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Each subclass returns its own page type here, and that page carries all the selection
        /// behaviour.
        /// </summary>
        protected override PageHierachicalSelection CreatePage()
        {
            return new PageHierarchicalSelectionInsel();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgHierarchicalSelectionInsel));
            SuspendLayout();
            // 
            // DlgHierarchicalSelectionInsel
            // 
            resources.ApplyResources(this, "$this");
            Name = "DlgHierarchicalSelectionInsel";
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Insel mit nur einem Layer, für Marktanalysen. Aus diesem Grund keine Hierarchie.
    /// 
    /// Wird sonst aber genauso verwendet wie das Markieren.
    /// </summary>
    public class DlgHierarchicalSelectionInselOneLayer : DlgHierarchicalSelectionInsel
    {
        public DlgHierarchicalSelectionInselOneLayer()
        {

        }
        /// <summary>
        /// Swaps in the single-layer page; the caption image is inherited from the base
        /// constructor.
        /// </summary>
        protected override PageHierachicalSelection CreatePage()
        {
            return new PageHierachicalSelectionInselOneLayer();
        }

        public new PageHierachicalSelectionInselOneLayer PageHierachicalSelection
        {
            get { return (PageHierachicalSelectionInselOneLayer)base.PageHierachicalSelection; }
        }
    }
}
