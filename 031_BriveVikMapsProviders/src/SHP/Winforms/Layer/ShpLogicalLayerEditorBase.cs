/*
 * Shared base for the shape-layer editors. It takes the first edited instance, checks it against
 * the subclass's GetLayerType, and delegates page building to LayerHelper with an empty base list
 * and a service provider for the layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.Shp.Winforms.Layer;

namespace BriveVik.Maps.Providers.SHP.Winforms.Layer
{
    public abstract class ShpLogicalLayerEditorBase : BaseLayerEditor
    {
        protected virtual IServiceProvider GetServiceProviderForEditing(PropertyPageEditorArgs args, ShpLogicalLayer layer)
        {
            // Combines the layer with the layer's scripting-context provider into one
            // ServiceProviderCollection. Subclasses can override this to supply another provider.
            var serviceProvCol = new ServiceProviderCollection(layer, layer.GetEdtingScriptingContextServiceProvider());
            return serviceProvCol;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first instance is edited. An empty selection, or a first item that is not a
            // ShpLogicalLayer, yields Empty.
            ShpLogicalLayer layer = args.Instances.FirstOrDefault() as ShpLogicalLayer;
            if (layer == null)
            {
                return CreatePropertyPagesResult.Empty;
            }
            // This check makes PolygonLayerEditor return Empty when given a PointLayer.
            if (!GetLayerType().IsAssignableFrom(layer.GetType())
                )
            {
                return CreatePropertyPagesResult.Empty;
            }
            // The base list starts empty, so the result holds only the pages of the style editor.
            return new CreatePropertyPagesResult(LayerHelper.DefGetPropertyPages(new List<Control>(), GetLayerLayoutName(), layer, GetServiceProviderForEditing(args, layer)), true);
        }

        protected abstract String GetLayerLayoutName();
    }
}
