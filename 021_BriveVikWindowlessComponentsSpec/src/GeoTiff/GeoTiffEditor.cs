/*
 * Supplies the property-page editor for GeoTiff. It builds a single property grid bound to the
 * first selected GeoTiff, and returns the empty result when there is no first instance or it is
 * not a GeoTiff.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	
	[EditorFor(typeof(GeoTiff), typeof(WinformsPropertyPageEditor))]
	public class GeoTiffEditor : BaseLayerEditor
	{
		/// <summary>
		/// Tells the base layer editor which component type this editor serves.
		/// </summary>
		protected override System.Type GetLayerType()
		{
			return typeof(GeoTiff);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			var img = args.Instances.FirstOrDefault() as GeoTiff;
			if (img == null)
				return CreatePropertyPagesResult.Empty;
			List<Control> controls = new List<Control>();
			var grid = new CommitablePropertyGrid();
			grid.SelectedObject = img;
			grid.Name = GeoTiff_Resources.Grafik;
			grid.Size = new System.Drawing.Size(200, 400);
			controls.Add(grid);

			return new CreatePropertyPagesResult(controls, true);
		}
	}
}
