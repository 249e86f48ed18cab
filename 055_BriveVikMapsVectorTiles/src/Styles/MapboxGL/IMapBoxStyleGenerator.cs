/*
 * Declares a generator that works from a Mapbox style: it lists layers, checks a layer against a
 * zoom level and builds a FilterData predicate per layer, beside a struct pairing a scripting
 * context with a sprites manager.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
    namespace JSONStyle
    {
        public interface IMapBoxStyleGenerator
        {
            string ID { get; }
            string TextRepresentation { get; }

            SpritesManager SpritesManager { get; }

            IEnumerable<Layer> GetAllLayerStyles();
            bool PassesZoom(Layer layer, double mbZoomlevel);
            Predicate<FilterData> GetFilterForLayer(Layer style);
        }

        public struct Context
        {
            public IStyleGeneratorScriptingContext ScriptingContext;
            public SpritesManager SpritesManager;
        }
    }
}
