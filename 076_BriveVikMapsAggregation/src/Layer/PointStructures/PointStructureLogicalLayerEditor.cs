/*
 * Gives point-structure logical layers a property-page editor that asks the first edited instance
 * for its own pages under the layout resource.
 */
using System;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Maps.Aggregation.Layer.PointStructures
{
	/// <summary>
	/// Basiseditor für Punke und Text
	/// </summary>
	[EditorFor(typeof(PointStructureLogicalLayer), typeof(WinformsPropertyPageEditor))]
	public class PointStructureLogicalLayerEditor : BaseLayerEditor
	{
		protected override Type GetLayerType()
		{
			return typeof(PointStructureLogicalLayer);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			PointStructureLogicalLayer layer = args.Instances.FirstOrDefault() as PointStructureLogicalLayer;
			// An empty instance list or a first instance of another type both give the empty
			// result, not an exception.
			if (layer == null)
				return CreatePropertyPagesResult.Empty;

			return new CreatePropertyPagesResult(layer.GetPropertyPages(null, Layer_Resources.Layout), true);
		}
	}
}
