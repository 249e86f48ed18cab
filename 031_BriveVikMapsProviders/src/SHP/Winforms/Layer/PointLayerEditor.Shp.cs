/*
 * Supplies Winforms property pages for a PointLayer. The EditorFor attribute binds this editor to
 * that layer type, and the pages themselves come from LayerHelper.DefGetPropertyPages.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.Shp.Winforms.Layer
{
    [EditorFor(typeof(PointLayer), typeof(WinformsPropertyPageEditor))]
    public class PointLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType() => typeof(PointLayer);
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is edited. An empty selection, or an instance of
            // another type, yields CreatePropertyPagesResult.Empty.
            var layer = args.Instances.FirstOrDefault() as PointLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            var pages = LayerHelper.DefGetPropertyPages(new List<System.Windows.Forms.Control>(),
                  Layer_Resources.Punktsignatur, layer, args.ServiceProvider);

            return new CreatePropertyPagesResult(pages, true);
        }
    }
}
