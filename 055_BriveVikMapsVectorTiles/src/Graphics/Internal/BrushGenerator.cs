/*
 * Builds fill brushes, optional outline pens and background brushes for one style layer at a fixed
 * display zoom. MakeBrushAndOutlinePen remembers its last result and returns it again when the
 * feature properties match those of the previous call, as judged by PenGenerator.HaveSameContents.
 * Otherwise it rebuilds both objects and replaces the stored ones. MakeBackground builds a new
 * brush on every call.
 */
using BriveVik.Drawing;
using System.Collections.Generic;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    using Styles.MapboxGL.Model;
    using Styles.Scripting;

    internal class BrushGenerator
    {
        private readonly Layer _style;
        private readonly float _displayZoom;
        private readonly Styles.MapboxGL.JSONStyle.Converter.ColorTranslation _colorTranslation;

        /// <summary>
        /// Last properties and the brush and pen built from them, all set together; null until the
        /// first rebuild.
        /// </summary>
        private IReadOnlyDictionary<string, object> _oldParameters;
        private Brush _oldBrush;
        private Pen _oldOutlinePen;

        public BrushGenerator(Layer style, float displayZoom, Styles.MapboxGL.JSONStyle.Converter.ColorTranslation colorTranslation)
        {
            _style = style;
            _displayZoom = displayZoom;
            _colorTranslation = colorTranslation;
        }

        public (Brush brush, Pen innerPen) MakeBrushAndOutlinePen(VectorTileRenderScriptingContext context)
        {
            // Only the feature properties are compared, and a match returns both stored objects
            // unchanged.
            if (PenGenerator.HaveSameContents(context.FeatureProperties, _oldParameters))
            {
                return (_oldBrush, _oldOutlinePen);
            }
          
            Brush mainBrush =_style.Paint.FillColor.ToBrush(_style.Paint.FillOpacity, _displayZoom, context, _colorTranslation);

            var parameters = new ParsingTileParameters(context.ZoomLevel, context.FeatureProperties);
            Color? outlineColor = _style.Paint.FillOutlineColor?.GetValue(parameters);

            // A missing FillOutlineColor, or one yielding no value, gives a null pen; otherwise
            // the pen has width 0.
            Pen innerPen = outlineColor.HasValue ? new Pen(outlineColor.Value, 0) : null;

            _oldBrush = mainBrush;
            _oldOutlinePen = innerPen;
            _oldParameters = context.FeatureProperties;

            return (mainBrush, innerPen);
        }

        public Brush MakeBackground(VectorTileRenderScriptingContext context)
        {
            Brush background = _style.Paint.BackgroundColor.ToBrush(_style.Paint.BackgroundOpacity, _displayZoom, context, _colorTranslation);
            return background;
        }
    }
}
