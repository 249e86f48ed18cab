/*
 * Builds the property pages for a GeographicLayer: a general property grid for the layer, then any
 * pages created for its LogicalLayer, with the layer set as service provider on each page that
 * accepts one.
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
	[EditorFor(typeof(GeographicLayer), typeof(WinformsPropertyPageEditor))]
	public class GeographicLayerEditor : BaseLayerEditor
	{
		protected override Type GetLayerType()
		{
			return typeof(GeographicLayer);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			// Only the first selected instance is edited, and a missing or non-GeographicLayer
			// instance yields no pages.
			var layer = args.Instances.FirstOrDefault() as GeographicLayer;

			if(layer == null)
				return CreatePropertyPagesResult.Empty;

			var pages = new List<System.Windows.Forms.Control>();
				
			var grid = new CommitablePropertyGrid();
			grid.SelectedObject = layer;
			grid.Name = Resources.Allgemein;
			grid.Size = new System.Drawing.Size(200, 400);
			pages.Add(grid);

			
			// A null result leaves only the grid.
			var result = WinformsPropertyPageEditorHelper.CreatePropertyPages(layer.LogicalLayer, args.ServiceProvider);

			if (result != null)
				pages.AddRange(result.PropertyPages);

			// This runs after all pages are gathered, so the logical layer's pages get the layer
			// as provider too.
			foreach (var page in pages)
			{
				var sps = page as IServiceProviderSite;
				if (sps != null)
				{
					sps.ServiceProvider = layer;
				}
			}

			return new CreatePropertyPagesResult(pages, true);
		}
	}
}
