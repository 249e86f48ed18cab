/*
 * Page that preselects the items already selected on the map. Only visible geographic layers that
 * may be selection targets pass, and topo-border and decoration layers are excluded. Inside a
 * compound layer only its main child passes, and the base rule against analysis layers is applied
 * last. An item starts selected when its layer is the control's current selection target and a
 * selected map object carries the same element key.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    /// <summary>
    /// Unterklasse der PageHierarchicalSelection mit der man auch einzelne Elemente aus einer Karte anklicken kann
    /// </summary>
    public class PageHierarchicalSelectionMark : PageHierachicalSelection
    {
        public PageHierarchicalSelectionMark()
        {
            this.InitializeComponent();
            TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);

            this.CaptionXamlImageDefinition = global::BriveVik.Easymap.Controls.Properties.Resources.MarkierenNachListeXaml;

            this.ApplyAutoScaleModeFont(typeof(PageHierarchicalSelectionMark));
        }

        protected override bool FilterLayer(IVirtualChildProvidingLayer vcpl)
        {
            if (!(vcpl is GeographicLayer))
                return false;

            GeographicLayer gl = (GeographicLayer)vcpl;

            if (!gl.EffectiveVisible)
                return false;

            if (gl.LogicalLayer is ILogicalTopoBorderLayer || gl.LogicalLayer is ILogicalDecorationLayer)
                return false;

            // A layer inside a compound layer is offered only when it is that compound's main
            // child.
            if (gl.Parent is CompoundLayer && gl != ((CompoundLayer)gl.Parent).MainChild)
                return false;

            if (!gl.AllowSelectionTarget)
                return false;

            return base.FilterLayer(gl);
        }

        protected override bool ShouldSelectChild(IVirtualChildProvidingLayer vcpl, object keyChild)
        {
            GeographicLayer gl = vcpl as GeographicLayer;

            if (gl == null)
                return false;

            // Items of any layer other than the current selection target are never preselected.
            if (gl != gl.Control.SelectionTarget) 
                return false;

            // SelectedObjects is expected to hold only MapObjectWrapper entries; any other entry
            // trips the assert and is skipped.
            foreach (WindowlessComponent wc in gl.Control.SelectedObjects)
            {
                MapObjectWrapper mow = wc as MapObjectWrapper;

                TraceHelper.Assert(mow != null);

                // Keys are compared with Equals, so their types must match: a boxed int 5 does not
                // equal a boxed long 5.
                if (mow != null && mow.ElementKey != null && mow.ElementKey.Equals(keyChild))
                    return true;
            }

            return false;
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHierarchicalSelectionMark));
            this.SuspendLayout();
            // 
            // PageHierarchicalSelectionMark
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PageHierarchicalSelectionMark";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
