/*
 * Carries everything MaßstabsbereichPainter needs: the graphics target, the bounds, the map scale,
 * the ranges, the colours, the flags and the images. The constructor sets the defaults. Fills for
 * single, multiple and error ranges are alpha-128 light green, light gray and red. Scale and
 * current-scale lines use colours derived from the foreground with Extremize, and the
 * current-map-scale line is red. Both current markers start off at -1, no border is drawn and
 * errors are shown. The four icons come from XamlImageCache at 16×16, scaled for g and drawn on
 * backColor. Ranges is not set here, so callers assign it before painting.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.ColorManagement;
using static BriveVik.Common.Resources;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.UI
{
    public class MaßstabsbereichPainterArgs : EventArgs
    {
        public MaßstabsbereichPainterArgs(MapScale scale,IGraphics g, Rectangle bounds, Color backColor, Color foreColor)
        {
            Graphics = g;
            Bounds = bounds;
            MapScale = scale;
            ColorSingle = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.LightGreen);
            ColorMultiple = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.LightGray);
            ColorError = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.Red);
            ColorScale = foreColor.Extremize(50);
            ColorCurrentScale = foreColor.Extremize(10);
            ColorCurrentMapScale = BriveVik.Drawing.Color.Red;
            // -1 keeps the painter from drawing either current-scale line until a caller sets a
            // value.
            CurrentScale = -1;
            CurrentMapScale = -1;
            PaintBorderMode = PaintBorderMode.None; 
            ShowError = true;
            ErrorImage = XamlImageCache.Instance.GetBitmap("ErrorProviderRed_16x", ErrorProviderRed_16x,
                    new Size(16, 16).Scale(g), backColor);
            LocationImage = XamlImageCache.Instance.GetBitmap("Dreieck_Location", Dreieck_Location, new Size(16, 16).Scale(g), backColor); 
            PlusImage = XamlImageCache.Instance.GetBitmap("Plus_16x", Plus_16x, new Size(16, 16).Scale(g), backColor);
            MinusImage = XamlImageCache.Instance.GetBitmap("Minus_16x", Minus_16x, new Size(16, 16).Scale(g), backColor);
        }

        public IGraphics Graphics {get;set;}

        public BriveVik.Drawing.Rectangle Bounds { get; set; }
        /// <summary>
        /// The painter enumerates this collection and counts it to choose between single and
        /// multiple colouring.
        /// </summary>
        public System.Collections.Generic.IEnumerable<MapScaleRange> Ranges { get; set; }
        public MapScale MapScale { get; set; }

        public int CurrentScale { get; set; }
        public int CurrentMapScale { get; set; }

        public Color ColorSingle { get; set; }
        public Color ColorMultiple { get; set; }
        public Color ColorError { get; set; }

        public Color ColorScale { get; set; }

        public Color ColorCurrentScale { get; set; }

        public Color ColorCurrentMapScale { get; set; }

        /// <summary>
        /// When this is false, which is the default, only a plain line marks CurrentScale, without
        /// the plus, minus or location images.
        /// </summary>
        public bool HighlightCurrentScale { get; set; }

        public PaintBorderMode PaintBorderMode { get; set; }

        public bool ShowError { get; set; }

        /// <summary>
        /// Set to true by the painter when a single range is at most 1 pixel wide; a true value
        /// also shows ErrorImage.
        /// </summary>
        public bool IsInError { get; set; }

        public IImage ErrorImage { get; set; }
        public IImage LocationImage { get; set; }

       

        public IImage PlusImage { get; set; }
        public IImage MinusImage { get; set; }
    }
}
