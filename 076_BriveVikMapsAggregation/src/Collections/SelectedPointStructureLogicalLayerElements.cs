/*
 * Variant of the selected-elements view for a PointStructureLogicalLayer. The key list and range
 * go to the base together with the layer's point structure, and only the element source changes.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using System.Collections.Generic;
    using BriveVik.Maps.Aggregation.Layer.PointStructures;
    using BriveVik.Maps.Providers;

    public class SelectedPointStructureLogicalLayerElements : SelectedPointStructureElements
    {
        #region Variable
        private PointStructureLogicalLayer m_layer;
        #endregion

        #region Urladung
        #endregion

        #region Konstruktoren + Destruktor
        public SelectedPointStructureLogicalLayerElements(PointStructureLogicalLayer layer, List<object> keys, LayerElementsRanges elementsRange) 
            : base(layer.PointStructure, keys, elementsRange)
        {
            m_layer = layer;
        }
        #endregion

        protected override ILayerElements GetElements()
        {
            // Elements are looked up in the layer's collection instead of the point structure's,
            // so keyed access returns whatever element objects the layer produces.
            return m_layer.Elements;
        }
    }
}
