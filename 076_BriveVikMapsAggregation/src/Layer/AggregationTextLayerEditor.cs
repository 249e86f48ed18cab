/*
 * Supplies the WinForms property-page editor for AggregationTextLayer, registered through the
 * EditorFor attribute. The pages come from the first selected instance, which builds them itself
 * from the Layer_Resources.Layout resource.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Aggregation.Layer
{
	[EditorFor(typeof(AggregationTextLayer), typeof(WinformsPropertyPageEditor))]
	public class AggregationTextLayerEditor : BaseLayerEditor
	{
		protected override Type GetLayerType()
		{
			return typeof(AggregationTextLayer);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			// Only the first instance is used. An empty selection or a non-AggregationTextLayer
			// first item yields CreatePropertyPagesResult.Empty instead of throwing.
			var layer = args.Instances.FirstOrDefault() as AggregationTextLayer;

			if (layer == null)
			{
				return CreatePropertyPagesResult.Empty;
			}

			return new CreatePropertyPagesResult(layer.GetPropertyPages(null, Layer_Resources.Layout), true);
		}
	}
}
