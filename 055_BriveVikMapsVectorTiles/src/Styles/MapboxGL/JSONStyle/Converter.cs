/*
 * Converts parsed style values into drawing values: colors with opacity, solid brushes, fonts
 * sized in points, and label placement choices. ToBrush evaluates the fill color and opacity
 * against the zoom level and the feature properties, then folds the opacity into the color's alpha
 * through ToColor and ToColorWithAlpha. The optional color translation is applied only to that
 * final color. Pixel and point sizes are converted through the metric unit helper.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BriveVik.Drawing;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle {
    /// <summary>
    /// convert values of parsed JavaScript properties
    /// into domain values
    /// </summary>
    public static class Converter {
        public delegate Color ColorTranslation(Color color);

        /// <summary>
        /// A null translation returns the color unchanged, so callers may pass none.
        /// </summary>
        public static Color Apply(this Color c, ColorTranslation translation) {
            if (translation == null) {
                return c;
            }
            return translation(c);
        }

        /// <summary>
        /// The size is taken as pixels and converted to points before the font is built.
        /// </summary>
        public static Font ToFont(FontName fontName, float size) {
            float fontSize = ToPointSize(size);
            return new Font(fontName.Family, fontSize, fontName.Style);
        }

        /// <summary>
        /// A point is 1/72 of an Inch
        /// </summary>
        public static float ToPointSize(this float width)
            => ToPointSize((double)width);
        /// <summary>
        /// A point is 1/72 of an Inch
        /// </summary>
        public static float ToPointSize(this double width) {
            double R = Common.Graphics.Metric.MetricUnitExtensions.ChangeUnit(width, Common.Graphics.Metric.MetricUnit.Pixel, Common.Graphics.Metric.MetricUnit.Point);
            return (float)R;
        }

        public static float FromPointSize(this float width)
            => FromPointSize((double)width);
        public static float FromPointSize(this double width) {
            double R = Common.Graphics.Metric.MetricUnitExtensions.ChangeUnit(width, Common.Graphics.Metric.MetricUnit.Point, Common.Graphics.Metric.MetricUnit.Pixel);
            return (float)R;
        }

        /// <summary>
        /// A partly transparent color has its alpha scaled by the new alpha rather than replaced.
        /// For example, color alpha 128 with alpha 128 gives 128*128/255 = 64 in integer math.
        /// Multiplying before dividing keeps that precision.
        /// </summary>
        public static Color ToColorWithAlpha(this Color color, int alpha) {
            if (color.A != byte.MaxValue) {
                // adjust towards transparent
                return Color.FromArgb(alpha * color.A / byte.MaxValue, color);
            } else {
                // A fully opaque color simply takes the given alpha.
                return Color.FromArgb(alpha, color);
            }
        }

        public static Color ToColor(ParseColor fill, int alpha, ParsingTileParameters parameters) {
            var c = fill.GetValue(parameters);
            return c.ToColorWithAlpha(alpha);
        }

        /// <summary>
        /// Returns null when there is no fill or the evaluated color is empty, so callers must
        /// handle a missing brush.
        /// </summary>
        public static Brush ToBrush(this ParseColor fill, ParseFloat opacity, float zoomLevel, VectorTileRenderScriptingContext context, ColorTranslation colorTranslation) {
            if (fill == null) {
                return null;
            }

            var parameters = new ParsingTileParameters(
                zoomLevel: zoomLevel,
                tileParameters: context.FeatureProperties
                );
            int alpha = ParseJsonExtensions.OpacityFromFloat(opacity?.GetValue(parameters));

            var c = ToColor(fill, alpha, parameters);
            // An empty color yields no brush at all, not a transparent one.
            if (!c.IsEmpty) {
                // adjust by theme color; right at the last step
                return new SolidBrush(c.Apply(colorTranslation));
            } else {
                return null;
            }
        }

        public static Maps.Layout.LabelPlacement.AutoPlacementLocations ToAutoPlacementLocation(Placements symbolPlacement) {
            // Point placement and any unlisted value allow every location. Line and line-center
            // placements keep the label centered.
            switch (symbolPlacement) {
                case Placements.Point:
                default:
                    return Maps.Layout.LabelPlacement.AutoPlacementLocations.All;
                case Placements.Line:
                case Placements.LineCenter:
                    return Maps.Layout.LabelPlacement.AutoPlacementLocations.Center;
            }
        }
    }
}
