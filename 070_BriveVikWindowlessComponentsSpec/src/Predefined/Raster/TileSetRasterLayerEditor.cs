/*
 * Supplies the Windows Forms property-page editor registered for TileSetRasterLayer: when asked
 * for pages, it takes the first edited instance and wraps it in one commitable property grid.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
	using BriveVik.Common;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Controls.PropertyEditors;
	using BriveVik.Common.Winforms.ComponentModel;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	[EditorFor(typeof(TileSetRasterLayer), typeof(WinformsPropertyPageEditor))]
	public class TileSetRasterLayerEditor : BaseLayerEditor
	{
		protected override Type GetLayerType()
		{
			return typeof(TileSetRasterLayer);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			// With no instances, or a first instance of another type, an empty result is returned;
			// with several selected, only the first one is shown.
			if (args.Instances.FirstOrDefault() is not TileSetRasterLayer layer)
				return CreatePropertyPagesResult.Empty;

			var list = new List<Control>();
			var commitableProperyGrid = new CommitablePropertyGrid { SelectedObject = layer };
			commitableProperyGrid.Name = "Raster";
			commitableProperyGrid.Size = new System.Drawing.Size(200, 400);
			list.Add(commitableProperyGrid);

			return new CreatePropertyPagesResult(list, true);
		}
	}
}
