/*
 * Supplies Winforms property pages for a PolygonLayer, registered through EditorFor, by passing
 * the first selected layer to LayerHelper.DefGetPropertyPages under the Layer_Resources.Fuellung
 * title.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.Shp.Winforms.Layer
{
    [EditorFor(typeof(PolygonLayer), typeof(WinformsPropertyPageEditor))]
    public class PolygonLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType() => typeof(PolygonLayer);
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var layer = args.Instances.FirstOrDefault() as PolygonLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            // The control list starts empty, so the pages are whatever the helper returns. The
            // true flag is passed into the result together with those pages.
            var pages = LayerHelper.DefGetPropertyPages(new List<System.Windows.Forms.Control>(),
                Layer_Resources.Fuellung, layer, args.ServiceProvider);

            return new CreatePropertyPagesResult(pages, true);
        }
    }
}
