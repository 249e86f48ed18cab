/*
 * Options for pretesting a style generator: a type filter, a flag for skipping fully transparent
 * styles, and a scale that defaults to IgnoreScale (double.MaxValue).
 */
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public class StyleGeneratorPretestArgs
    {
        public static double IgnoreScale = double.MaxValue;

        public StyleTypes StyleTypeFilter { get; set; }
        public bool IgnoreFullTransparentStyles { get; set; }
        public double Scale { get; set; } = IgnoreScale;
    }
}
