using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout;

namespace BriveVik.Maps.Aggregation.Layer {
	/// <summary>
	/// Editor for <see cref="AggregationAreaLayer"/>s.
	/// </summary>
	[EditorForAttribute(typeof(AggregationAreaLayer), typeof(WinformsPropertyPageEditor))]
	public class AggregationAreaLayerEditor : BaseLayerEditor {
		/// <summary>
		/// Gets the type of layer to create.
		/// </summary>
		protected override Type GetLayerType() {
			return typeof(AggregationAreaLayer);
		}
		/// <summary>
		/// Creates the property pages for the give arguments.
		/// </summary>
		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args) {
			// Only the first selected instance is edited, and nothing is shown when it is not an
			// AggregationAreaLayer.
			var layer = args.Instances.FirstOrDefault() as AggregationAreaLayer;
			if(layer == null) return BriveVik.Common.Winforms.ComponentModel.CreatePropertyPagesResult.Empty;
			// The true flag and the Layout resources are handed through unchanged; no page owner
			// is passed.
			return new CreatePropertyPagesResult(layer.GetPropertyPages(null, Layer_Resources.Layout), true);
		}
	}
}
