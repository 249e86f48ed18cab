/*
 * Finds the geographic layers in a document that display a given structure. Aggregation structures
 * match when their logical layer's Structure is the same object. Any other structure matches
 * through BaseLayerComparer. Both paths skip analysis, area-text and dead-border layers. Results
 * are produced lazily, so the node manager is read only when the sequence is enumerated.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;


namespace BriveVik.Easymap.Aggregation.Commands
{
    public static class LayerFinder
    {
        public static IEnumerable<GeographicLayer> GetLayersFor(this IGeographicStructure gs, EMDocument doc)
        {
            // Overloads are chosen by static type, so without this cast an aggregation structure
            // passed as IGeographicStructure would reach the general overload.
            var ast = gs as AggregationStructure;

            if (ast != null)
                return ast.InternalGetAreaLayersFor(doc);

            return gs.InternalGetAreaLayersFor(doc);
        }

        private static IEnumerable<GeographicLayer> InternalGetAreaLayersFor(this AggregationStructure ast, EMDocument doc)
        {
            IEnumerable<GeographicLayer> layers = doc.NodeManager.FindByType<GeographicLayer>(false);
            foreach (GeographicLayer _layer in layers)
            {
                if (_layer is IAnalysisLayer)
                    continue;

                AggregationBaseLayer _l = _layer.LogicalLayer as AggregationBaseLayer;
                // Only the reference to the exact structure instance counts, and label and
                // dead-border layers of that structure are excluded.
                if ((_l != null) && _l.Structure == ast && !(_l is ILogicalAreatextLayer) && !(_l is ILogicalDeadBorderLayer))
                    yield return _layer;
            }
        }

        private static IEnumerable<GeographicLayer> InternalGetAreaLayersFor(this IGeographicStructure gs, EMDocument doc)
        {
            IEnumerable<GeographicLayer> layers = doc.NodeManager.FindByType<GeographicLayer>(false);
            foreach (GeographicLayer _layer in layers)
            {
                if (_layer is IAnalysisLayer)
                    continue;

                if (_layer.LogicalLayer is ILogicalAreatextLayer || _layer.LogicalLayer is ILogicalDeadBorderLayer)
                    continue;

                // Non-aggregation structures have no Structure back-reference, so equality is
                // decided by BaseLayerComparer on the logical layer itself.
                if (BaseLayerComparer.Instance.Equals(gs, (IGeographicStructure)_layer.LogicalLayer))
                    yield return _layer;
            }
        }
    }
}
