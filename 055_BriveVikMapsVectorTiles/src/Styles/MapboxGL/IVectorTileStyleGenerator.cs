/*
 * Declares a vector-tile style generator that lists layers, checks a layer against a zoom level or
 * a render scripting context, and turns selector arguments into styles.
 */
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
    public interface IVectorTileStyleGenerator
    {
        IEnumerable<Layer> GetAllLayerStyles();
        bool PassesFilter(Layer layer, VectorTileRenderScriptingContext scriptingContext);
        bool PassesZoom(Layer layer, double mbZoomlevel);
        SpritesManager SpritesManager { get; }

        string ID { get; }
        string TextRepresentation { get; }

        IEnumerable<IStyle> GetStyles(StyleSelectorArgs args);
    }
}
