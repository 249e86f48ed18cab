/*
 * Registers a property-page editor for AggregationBorderLayer: when the editor is asked for pages,
 * it takes the first edited instance and returns that layer's own property pages.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Aggregation.Layer
{
    [EditorFor(typeof(AggregationBorderLayer), typeof(WinformsPropertyPageEditor))]
    public class AggregationBorderLayerEditor : BaseLayerEditor
    {
        protected override System.Type GetLayerType()
        {
            return typeof(AggregationBorderLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is used; an empty selection, or one starting with
            // another type, produces no pages.
            AggregationBorderLayer layer = ((IEnumerable<object>)args.Instances).FirstOrDefault() as AggregationBorderLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            return new CreatePropertyPagesResult(layer.GetPropertyPages(null, Layer_Resources.Layout), true);
        }
    }
}
