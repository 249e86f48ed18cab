/*
 * Registers the property-page editor for MapObjectWrapper objects. When pages are requested, it
 * takes the first selected instance and returns one property grid bound to it. If that instance is
 * missing or of another type, it returns the empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Eigenschaftsseite eines Kartenobjekts: ein Eigenschaftsgitter für das erste ausgewählte
	/// <see cref="MapObjectWrapper"/>.
	/// </summary>
	[EditorFor(typeof(MapObjectWrapper), typeof(WinformsPropertyPageEditor))]
	public class MapObjectWrapperEditor : BaseLayerEditor
	{
		protected override Type GetLayerType()
		{
			return typeof(MapObjectWrapper);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			// Only the first instance is edited; further selected objects are ignored, and an
			// empty selection yields Empty.
			var wrapper = args.Instances.FirstOrDefault() as MapObjectWrapper;
			if (wrapper == null)
				return CreatePropertyPagesResult.Empty;

			var pages = new List<System.Windows.Forms.Control>();
			var grid = new CommitablePropertyGrid();
			grid.SelectedObject = wrapper;
			grid.Name = Resources.Allgemein;
			grid.Size = new System.Drawing.Size(200, 400);
			pages.Add(grid);

			return new CreatePropertyPagesResult(pages, true);
		}
	}
}
