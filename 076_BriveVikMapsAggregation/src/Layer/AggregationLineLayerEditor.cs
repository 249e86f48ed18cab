/*
 * Supplies the property-page editor registered for AggregationLineLayer, building its pages from
 * the edited layer's own GetPropertyPages with the Layout resource.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using System;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Maps.Aggregation.Layer
{
    [EditorForAttribute(typeof(AggregationLineLayer), typeof(WinformsPropertyPageEditor))]
    public class AggregationLineLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType()
        {
            return typeof(AggregationLineLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is used; if there is none, or it is not an
            // AggregationLineLayer, no pages are created.
            var layer = args.Instances.FirstOrDefault() as AggregationLineLayer;
            if (layer == null)
            {
                return CreatePropertyPagesResult.Empty;
            }
            return new CreatePropertyPagesResult(layer.GetPropertyPages(null, Layer_Resources.Layout), true);
        }
    }
}
