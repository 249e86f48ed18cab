/*
 * Exposes a ShapeOutputLogicalLayer's elements as a collection that can be read by position, by
 * key, or by enumeration. Count and the key lookups come from the layer's analysis. Each indexer
 * call builds a new ShapeOutputElement instead of returning a stored one.
 */
using BriveVik.Maps.Providers;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
    class ShapeOutputElements : ILayerElements, IEnumerable
    {
        public ShapeOutputElements(ShapeOutputLogicalLayer logicalLayer)
        {
            LogicalLayer = logicalLayer;
        }
        public IShapeOutputAnalysis VirtualGeoElementAnalysis => LogicalLayer.VirtualGeoElementAnalysis;
        public ShapeOutputLogicalLayer LogicalLayer { get; private set; }
        LayerElementsRanges ILayerElements.Range => LayerElementsRanges.None;
        public uint Count
        {
            get
            {
                var ia = VirtualGeoElementAnalysis;
                if (ia == null) return 0;
                return (uint)ia.ObjectCount;
            }
        }

        public object IndexToKey(uint n)
        {
            return VirtualGeoElementAnalysis?.ObjectID((int)n);
        }
        public ILayerElement this[uint n]
        {
            get
            {
                // Count is read again on each call and is 0 when there is no analysis, so any n
                // then returns null.
                if (n >= Count) return null;
                var element = new ShapeOutputElement(LogicalLayer, n);
                return element;
            }
        }

        public ILayerElement this[object key]
        {
            get
            {
                // A missing analysis or an unknown key gives -1 and therefore null. Otherwise the
                // element gets both index and key, so neither is looked up again.
                var index = VirtualGeoElementAnalysis?.ObjectIndex(key) ?? -1;
                if (index < 0) return null;
                var element = new ShapeOutputElement(LogicalLayer, (uint)index, key);
                return element;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Count is re-read on every loop pass, so if the analysis's ObjectCount changes during
            // enumeration, the number of items yielded changes too.
            for (var i = 0U; i < Count; i++) yield return this[i];
        }
    }


}
