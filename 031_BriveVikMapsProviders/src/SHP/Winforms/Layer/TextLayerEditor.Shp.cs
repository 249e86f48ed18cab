/*
 * Supplies Winforms property pages for a TextLayer, registered through EditorFor. It follows the
 * same flow as the other layer editors: cast the first instance, return an empty result if that
 * fails, then build the pages through LayerHelper.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.SHP.Layer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Providers.Shp.Winforms.Layer
{
    [EditorFor(typeof(TextLayer), typeof(WinformsPropertyPageEditor))]
    public class TextLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType() => typeof(TextLayer);
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var layer = args.Instances.FirstOrDefault() as TextLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            // Each call starts from a new, empty control list rather than reusing one from an
            // earlier call.
            var pages = LayerHelper.DefGetPropertyPages(new List<System.Windows.Forms.Control>(),
                Layer_Resources.Linie, layer, args.ServiceProvider);

            return new CreatePropertyPagesResult(pages, true);
        }
    }
}
