/*
 * Holds, as string constants, the lower-case hyphenated CSS parameter names for fill, stroke and
 * font properties. Fill and stroke names come first, and the font names form a separate group.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal static class CssConstants {
        public const string Fill = "fill";
        public const string FillOpacity = "fill-opacity";
        public const string Stroke = "stroke";
        public const string StrokeOpacity = "stroke-opacity";
        public const string StrokeWidth = "stroke-width";
        public const string StrokeLineJoin = "stroke-linejoin";
        public const string StrokeLineCap = "stroke-linecap";
        public const string StrokeDashArray = "stroke-dasharray";

        public const string FontFamily = "font-family";
        public const string FontSize = "font-size";
        public const string FontStyle = "font-style";
        public const string FontWeight = "font-weight";
    }
}
