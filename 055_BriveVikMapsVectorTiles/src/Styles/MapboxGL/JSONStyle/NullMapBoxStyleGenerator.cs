/*
 * Fallback style used when no real style can be loaded. It has a single line layer drawn in
 * rgb(255,100,100) at width 10, visible at every zoom and matching every feature, and it has no
 * sprites manager. One shared instance serves all callers.
 */
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Model = BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    public class NullMapBoxStyleGenerator : IMapBoxStyleGenerator
    {
        private NullMapBoxStyleGenerator()
        {
        }

        public static readonly NullMapBoxStyleGenerator Instance = new NullMapBoxStyleGenerator();

        public string ID => "ID";

        public string TextRepresentation => "TextRepresentation";

        private static readonly Model.Layer _lineLayer = new Model.Layer
        {
            MinZoom = 0,
            MaxZoom = 100,
            Type = Model.MapBoxStyleTypes.Line,
            Paint = new Model.LayerPaint
            {
                LineColor = new ParseColor("rgb(255,100,100)"),
                LineWidth = new ParseFloat(10f)
            }
        };

        static NullMapBoxStyleGenerator()
        {
            // Static field initializers run before this constructor body, so the layer already
            // exists when UpdateFlags is called, once.
            _lineLayer.UpdateFlags();
        }

        public IEnumerable<Model.Layer> GetAllLayerStyles()
        {
            // Returns a fresh one-element array on each call, so callers cannot replace the shared
            // layer inside it.
            return (new[] { _lineLayer }).ToArray();
        }

        public bool PassesZoom(Model.Layer layer, double mbZoomlevel)
        {
            return true;
        }

        public Predicate<FilterData> GetFilterForLayer(Model.Layer style)
        {
            return (_) => true;
        }

        public SpritesManager SpritesManager
        {
            get
            {
                return null;
            }
        }
    }
}
