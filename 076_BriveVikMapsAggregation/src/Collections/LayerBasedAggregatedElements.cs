/*
 * Feeds the aggregated-element collection from an AggregationBaseLayer: the base class is built on
 * the layer's structure, and each lookup asks the layer to create the element for a key,
 * optionally checking that key against the structure's key-to-index mapper first.
 */
#region Using-Direktiven


using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Collections;

#endregion

namespace BriveVik.Maps.Aggregation.Collections
{
    /// <summary>
    /// <see cref="IGeographicMap"/>-Objektbereich, auf der Grundlage der Methoden der <see cref="AggregationBaseLayer"/>-Klasse
    /// </summary>
    internal class LayerBasedAggregatedElements : AggregatedElements
    {
        #region Public properties and indexers

        /// <summary>
        /// Layer
        /// </summary>
        public AggregationBaseLayer Layer { get; set; }
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Erzeuge eine neue Instanz von <see cref="LayerBasedAggregatedElements"/>
        /// </summary>
        /// <param name="layer"></param>
        public LayerBasedAggregatedElements(AggregationBaseLayer layer)
            : base(layer.Structure)
        {
            Layer = layer;
        }

        #endregion Constructors and destructors

        #region Overrides of AggregatedElements

        protected override ILayerElement GetElement(object key, bool checkKey)
        {
            // Layer has a public setter, so a missing layer or structure yields null instead of an
            // exception.
            if (Layer?.Structure == null)
                return null;

            if (checkKey)
            {
                var ix = Layer.Structure.KeyToIndexMapper[key];
                // A negative index means the mapper does not know the key, so no element is
                // created.
                if (ix < 0)
                    return null;
                // Replaces the caller's key with the key the mapper holds at that index before the
                // element is created.
                key = Layer.Structure.KeyToIndexMapper[ix];
            }

            return Layer._CreateElementExternal(key);
        }

        #endregion
    }
}
