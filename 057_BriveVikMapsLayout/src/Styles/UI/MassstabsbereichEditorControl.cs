/*
 * Carries what a painter needs to draw a map scale's ranges: target graphics and bounds, the
 * MapScale, colours, current-scale markers, border and error flags, and icons. The constructor
 * fills defaults derived from the given fore and back colours and the graphics' scaling. Callers
 * can adjust any property afterwards.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Maps.Layout.Styles.UI
{

    public class MaßstabsbereichPainterArgs : System.EventArgs
    {
        /// <summary>
        /// Ranges is not set here and stays null until assigned, and HighlightCurrentScale and
        /// IsInError start false.
        /// </summary>
        public MaßstabsbereichPainterArgs(MapScale scale, BriveVik.Drawing.IGraphics g, BriveVik.Drawing.Rectangle bounds, BriveVik.Drawing.Color backColor, BriveVik.Drawing.Color foreColor)
        {
            this.Graphics = g;
            this.Bounds = bounds;
            this.MapScale = scale;

            // The three fill colours share alpha 128 of 255, making them half-opaque over whatever
            // lies beneath.
            this.ColorSingle = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.LightGreen);
            this.ColorMultiple = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.LightGray);
            this.ColorError = BriveVik.Drawing.Color.FromArgb(128, BriveVik.Drawing.Color.Red);
            // Both scale colours come from foreColor via Extremize, with 50 and 10 as arguments,
            // so they follow the colour the caller passes.
            this.ColorScale = foreColor.Extremize(50f);
            this.ColorCurrentScale = foreColor.Extremize(10f);
            this.ColorCurrentMapScale = BriveVik.Drawing.Color.Red;
            // Both current-scale values start at -1 until a caller assigns a scale.
            this.CurrentScale = -1;
            this.CurrentMapScale = -1;
            this.PaintBorderMode = PaintBorderMode.None;
            this.ShowError = true;
            // Each icon is fetched from XamlImageCache under its own key, at 16x16 scaled through
            // g and rendered against backColor.
            this.ErrorImage = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("ErrorProviderRed_16x", BriveVik.Common.Resources.ErrorProviderRed_16x, new BriveVik.Drawing.Size(16, 16).Scale(g), backColor);
            this.LocationImage = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Dreieck_Location", BriveVik.Common.Resources.Dreieck_Location, new BriveVik.Drawing.Size(16, 16).Scale(g), backColor);
            this.PlusImage = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Plus_16x", BriveVik.Common.Resources.Plus_16x, new BriveVik.Drawing.Size(16, 16).Scale(g), backColor);
            this.MinusImage = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("Minus_16x", BriveVik.Common.Resources.Minus_16x, new BriveVik.Drawing.Size(16, 16).Scale(g), backColor);
        }
        public BriveVik.Drawing.IGraphics Graphics { get; set; }
        public BriveVik.Drawing.Rectangle Bounds { get; set; }
        /// <summary>
        /// Not filled by the constructor; null until a caller assigns it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<MapScaleRange> Ranges { get; set; }
        public MapScale MapScale { get; set; }
        public int CurrentScale { get; set; }
        public int CurrentMapScale { get; set; }
        public BriveVik.Drawing.Color ColorSingle { get; set; }
        public BriveVik.Drawing.Color ColorMultiple { get; set; }
        public BriveVik.Drawing.Color ColorError { get; set; }
        public BriveVik.Drawing.Color ColorScale { get; set; }
        public BriveVik.Drawing.Color ColorCurrentScale { get; set; }
        public BriveVik.Drawing.Color ColorCurrentMapScale { get; set; }
        public bool HighlightCurrentScale { get; set; }
        public PaintBorderMode PaintBorderMode { get; set; }
        public bool ShowError { get; set; }
        public bool IsInError { get; set; }
        /// <summary>
        /// These icons are loaded once per instance in the constructor and may be replaced
        /// afterwards through the setters.
        /// </summary>
        public BriveVik.Drawing.IImage ErrorImage { get; set; }
        public BriveVik.Drawing.IImage LocationImage { get; set; }

        public BriveVik.Drawing.IImage PlusImage { get; set; }
        public BriveVik.Drawing.IImage MinusImage { get; set; }
    }
}
