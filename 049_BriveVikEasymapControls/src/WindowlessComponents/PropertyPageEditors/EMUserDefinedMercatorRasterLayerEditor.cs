/*
 * A property-page editor for EMUserDefinedMercatorRasterLayer that builds the general and specific
 * pages from surrogates. When exactly one vector tile layer with a real style generator is edited,
 * it appends a style editor tree over the generator's layer styles. All layer editors share one
 * parsed JSON document. Any property or style change queues a rebuild of the generator from that
 * document and marks the layer as edited by the user.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

using BriveVik.Projection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Editing;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Common;

public class EMUserDefinedMercatorRasterLayerEditor : BaseWinformsPropertyPageEditor<EMUserDefinedMercatorRasterLayer>
{
    public EMUserDefinedMercatorRasterLayerEditor()
        : base()
    {
    }

    protected override object CreatePageAllgemein(EMUserDefinedMercatorRasterLayer t)
    {
        return new UserDefinedMercatorRasterLayerSurrogatesAllgemein(t);
    }

    protected override object CreateSpecificPage(EMUserDefinedMercatorRasterLayer t)
    {
        return new UserDefinedMercatorRasterLayerSurrogates(t);
    }

    protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
    {
        var tile = GetFirstSelectedObject(args);
        if (tile != null)
        {
            // Raised on the first selected layer before the base pages are built.
            tile.RaisePropertyPagesRequested();
        }

        var ret = base.InternalCreatePropertyPages(args);

        // Left empty, so the filter keeps every style the layer handles; listing IDs here would
        // restrict the editor to those styles.
        string[] ids_tos_show = [];

        if (tile != null
            && args.Instances.Count() == 1
            && tile.IsVectorTileLayer()
            && tile.StyleGenerator is not NullMapBoxStyleGenerator)
        {
            var rawstyles = tile.StyleGenerator.TextRepresentation;

            // One JSON object is shared by all layer editors, so a change made in any of them
            // lands in the same document that the rebuild serializes.
            var sharedJson = new SharedJson { Shared = NewtonsoftJSON.ParseNewtonsoft(rawstyles) };

            var layersToEditor =
                tile.StyleGenerator.GetAllLayerStyles()
                .Where(i => tile.HandleStyle(i) && (ids_tos_show.IsEmpty() || ids_tos_show.Contains(i.ID)))
                .Select(l => new LayerToEditor(l, sharedJson))
                .ToList();

            var styles = StyleEditorTree.CreateStylesEditor(args.ServiceProvider, layersToEditor, () => ReInitStyleGenerator(tile, sharedJson.Shared.ToString(Newtonsoft.Json.Formatting.Indented)));

            styles.Name = ProperyPageEditors.EMUserDefinedMercatorRasterLayerEditorStylesEditorName;

            var reIniter = () => ReInitStyleGenerator(tile, sharedJson.Shared.ToString(Newtonsoft.Json.Formatting.Indented));

            foreach (LayerToEditor l in styles.EditedStyles)
            {
                // Rebuilds are queued through Deferrer rather than run inside the change handler.
                l.PropertyChanged += (sender, args) => Deferrer.EnqueueDeferredAction(reIniter);

                l.StyleChanged += (sender, args) => Deferrer.EnqueueDeferredAction(reIniter);
            }

            // The extended page list keeps the base result's dispose flag.
            return new CreatePropertyPagesResult(ret.PropertyPages.Append(styles), ret.CallerShouldDisposePropertyPages);
        }
        else
        {
            return ret;
        }
    }

    /// <summary>
    /// Parses the indented JSON text into a new generator that replaces the old one.
    /// </summary>
    private static void ReInitStyleGenerator(EMUserDefinedMercatorRasterLayer raster, string styles)
    {
        raster.StyleGenerator = MapBoxStyleGenerator.FromJSONAsText(styles);
        raster.IsStyleEditedByUser = true;
    }
}
