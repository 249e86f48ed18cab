/*
 * Page for island display. It lists area layers, plus mask-providing layers other than
 * dead-border, area-text and area-symbol layers, and the base rule against analysis layers still
 * applies to both. In an unmasked layer every item starts selected, while in a masked layer only
 * partially visible items do.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers.Winforms;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    public class PageHierarchicalSelectionInsel : PageHierachicalSelection
    {
        protected List<object> m_selektion;

        public PageHierarchicalSelectionInsel()
        {
            this.InitializeComponent();
            TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);

            this.CaptionXamlImageDefinition = Common.Resources.Inseldarstellung;

            this.ApplyAutoScaleModeFont(typeof(PageHierarchicalSelectionInsel));
        }

        protected override bool FilterLayer(IVirtualChildProvidingLayer vcpl)
        {
            if (!(vcpl is GeographicLayer))
                return false;

            GeographicLayer gl = (GeographicLayer)vcpl;

            if (gl.LogicalLayer is ILogicalAreaLayer)
                return (base.FilterLayer(gl));

            // Area layers have already been accepted above, so these three kinds are rejected even
            // when they also provide masks.
            if (gl.LogicalLayer is ILogicalDeadBorderLayer || gl.LogicalLayer is ILogicalAreatextLayer || gl.LogicalLayer is ILogicalAreasymbolLayer)
                return false;

            if (gl.LogicalLayer is IMaskProvider && (base.FilterLayer(gl)))
                return true;

            return false;
        }

        protected override bool ShouldSelectChild(IVirtualChildProvidingLayer vcpl, object keyChild)
        {
            GeographicLayer gl = vcpl as GeographicLayer;

            if (gl == null)
                return false;

            // In an unmasked layer every item is preselected, including keys the layer does not
            // contain.
            if (!gl.IsMasked)
                return true;

            ILayerElement le = gl.LogicalLayer.Elements[keyChild];

            // In a masked layer, a key unknown to the logical layer is not selected.
            if (le == null)
                return false;

            return le.PartiallyVisible;
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageHierarchicalSelectionInsel));
            this.SuspendLayout();
            // 
            // PageHierarchicalSelectionInsel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PageHierarchicalSelectionInsel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
