/*
 * Supplies Winforms property pages for a PolylineLayer, registered through EditorFor. GetLayerType
 * reports the same type, and the first selected instance is handed to
 * LayerHelper.DefGetPropertyPages.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.Shp.Winforms.Layer
{
    [EditorFor(typeof(PolylineLayer), typeof(WinformsPropertyPageEditor))]
    public class PolylineLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType() => typeof(PolylineLayer);
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // The as-cast gives null both for an empty selection and for an instance that is not a
            // PolylineLayer. Either case returns the empty result instead of pages.
            var layer = args.Instances.FirstOrDefault() as PolylineLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            var pages = LayerHelper.DefGetPropertyPages(new List<System.Windows.Forms.Control>(),
                Layer_Resources.TextLayerPropertyPageTitle, layer, args.ServiceProvider);

            return new CreatePropertyPagesResult(pages, true);
        }
    }
}
