/*
 * Specialises PointStructureElements for a PointStructureLogicalLayer. The base still resolves
 * indexes and keys against the layer's point structure, but the layer rebuilds each element from
 * its key.
 */
namespace BriveVik.Maps.Aggregation.Collections
{
    using BriveVik.Maps.Aggregation.Layer.PointStructures;
    using BriveVik.Maps.Providers;

    public class PointStructureLogicalLayerElements : PointStructureElements
    {
        #region Variable
        private PointStructureLogicalLayer m_layer;
        #endregion

        #region Urladung
        #endregion

        #region Konstruktoren + Destruktor
        public PointStructureLogicalLayerElements(PointStructureLogicalLayer layer) : base(layer.PointStructure)
        {
            m_layer = layer;
        }
        #endregion

        protected override ILayerElement CreateElement(uint n)
        {
            var entry = base.CreateElement(n);
            // The base element only supplies the key for index n, and the returned element comes
            // from the layer's _CreateElement; a null base result stays null.
            return entry == null ? null : m_layer._CreateElement(entry.Key);
        }
    }
}
