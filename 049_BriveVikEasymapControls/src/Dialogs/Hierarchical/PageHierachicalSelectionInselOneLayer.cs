/*
 * Narrows the island page to items that lie inside the masks of a given set of layers, and keeps
 * the map choice fixed. For each candidate item, ShouldSelectChild walks LayersToChange. When a
 * layer shares its physical layer with the layer being browsed, the item's own partial visibility
 * in that layer decides. Otherwise the item's shape is tested for touching that layer's mask
 * geometry. An error in one layer's test is traced and the loop moves on to the next layer.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    public class PageHierachicalSelectionInselOneLayer : PageHierarchicalSelectionInsel
    {
        private WindowlessComponent[] m_layersToChange;

        public PageHierachicalSelectionInselOneLayer()
        {
            this.HierachicalSelectionControl.AllowChangeKarte = false;
        }

        public WindowlessComponent[] LayersToChange { get { return m_layersToChange; } set { m_layersToChange = value; } }

        /// <summary>
        /// True only when both layers have logical layers backed by the same physical layer; only
        /// then can the element key be looked up directly in the edited layer.
        /// </summary>
        private static bool CanUseLogicalCheck(GeographicLayer glSelection, WindowlessComponent wcEdited)
        {
            GeographicLayer glEdited = wcEdited as GeographicLayer;

            if (glEdited == null)
                return false;

            ILogicalLayer logicalSelection = glSelection.LogicalLayer;
            ILogicalLayer logicalEdited = glEdited.LogicalLayer;

            if (logicalSelection == null || logicalEdited == null)
                return false;

            return object.Equals(logicalSelection.PhysicalLayer, logicalEdited.PhysicalLayer);
        }

        /// <summary>
        /// Must be called only after CanUseLogicalCheck has returned true; otherwise it throws
        /// instead of giving an answer.
        /// </summary>
        private static bool IsInMaskLogical(WindowlessComponent wcEdited, object key)
        {
            GeographicLayer gl = wcEdited as GeographicLayer;

            if (gl == null || gl.LogicalLayer ==null)
                throw new InvalidOperationException("CanUseLogicalCheck returns false");

            ILayerElement le = gl.LogicalLayer.Elements[key];

            // A key that the edited layer does not know counts as lying outside the mask.
            if (le == null)
                return false;

            return le.PartiallyVisible;
        }

        #region Überschreibungen

        protected override bool ShouldSelectChild(IVirtualChildProvidingLayer vcpl, object keyChild)
        {
            GeographicLayer gl = vcpl as GeographicLayer;

            if (gl == null)
                return false;

            ILayerElement le = gl.LogicalLayer.Elements[keyChild];

            // No item is selected while LayersToChange is unset, and none whose key the browsed
            // layer does not know.
            if (le == null || m_layersToChange == null)
                return false;

            foreach (WindowlessComponent wc in m_layersToChange)
            {
                IMaskable m = wc as IMaskable;

                if (m == null)
                    continue;

                bool canUse = CanUseLogicalCheck(gl, wc);

                // Layers without a mask, or with an infinite mask, are skipped and so never select
                // an item.
                if (m.Mask == null || m.Mask.IsInfinite)
                    continue;

                try
                {
                    if (canUse && IsInMaskLogical(wc, keyChild))
                        return true;

                    if (!canUse)
                    {
                        // The shape is fetched again for each layer and disposed after its test.
                        using (var shape = le.Shape)
                        if (m.Mask.Mask.Touches(shape)) 
                            return true;
                    }
                }
                catch (Exception ex) { TraceHelper.TraceError(ex); }
            }

            // An item is selected as soon as one layer matches; if no layer matches, the result is
            // false.
            return false;
        }
        #endregion
    }
}
