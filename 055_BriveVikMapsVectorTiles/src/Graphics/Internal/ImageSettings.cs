/*
 * Holds one feature's evaluated icon style, built by ImageSettingsGenerator and read by
 * DelayedSymbol. Only Unit can change after construction.
 */
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
    [DebuggerDisplay("SpriteName={SpriteName}, Size={Size} Type={GetType()}")]

    internal class ImageSettings
    {
        public ImageSettings(IImage image, float size, float padding, float symbolSpacing, Units unit, float transparency, LinearPlacementOptions linearPlacementOptions, IconTextFit iconTextFit, float[] iconTextFitPadding)
        {
            Image = image;
            Size = size;
            Padding = padding;
            SymbolSpacing = symbolSpacing;
            Unit = unit;
            Transparency = transparency;
            LinearPlacementOptions = linearPlacementOptions;
            IconTextFit = iconTextFit;
            IconTextFitPadding = iconTextFitPadding;
        }

        public IImage Image { get; }
        /// <summary>
        /// This is the rendered icon size after ToPointSize, not the relative icon-size factor.
        /// </summary>
        public float Size { get; }
        public float Padding { get; }
        public float SymbolSpacing { get; }
        public Units Unit { get; set; }
        /// <summary>
        /// The range is 0 to 255; DelayedSymbol treats 255 as opaque and divides other values by
        /// 255.
        /// </summary>
        public float Transparency { get; }
        public LinearPlacementOptions LinearPlacementOptions { get; }
        public IconTextFit IconTextFit { get; }
        /// <summary>
        /// There are four entries; DelayedSymbol reads index 0 as top, 1 as right, 2 as bottom and
        /// 3 as left.
        /// </summary>
        public float[] IconTextFitPadding { get; }
    }
}
