/*
 * Extension methods on IGeographicStructure choose a caption for display and resolve a structure
 * to a layer-tree component in a document's aggregation structure manager.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Providers;

namespace System
{
    public static class EMAggregationStructureComponentExtensions
    {
        public static string GetDisplayCaption(this IGeographicStructure ast)
        {
            if (ast is AggregationStructureComponent asc)
            {
                return asc.Caption;
            }
            // Other structures fall back to their plural entity name.
            return ast.GetEntityName(EntityNameArgs.Plural);
        }

        public static ILTComponent ToLTComponent(this IGeographicStructure gs, EMDocument doc)
        {
            if (gs is ILTComponent ltc1)
                return ltc1;
            if (gs is ILogicalLayer ll)
            {
                // Looks for a layer holder for this logical layer; the cast requires the manager
                // to be an LTContainer.
                var lh = BaseLayerHolderComponent.Find(((LTContainer)doc.AggregationStructureManager).Items, ll);
                if (lh != null)
                    return lh;
            }
            // Null if no case matches.
            return null;
        }
    }
}
