/*
 * Draws an AmpelValues traffic light into a rectangle or into a new bitmap. PaintInto dispatches
 * on DisplayStyle: one filled rectangle, or three stacked lights that are square or round. The
 * square and round lights share one routine that takes fill and border delegates. Colours come
 * from the static light colours, and turning PaintEnabled off switches the lights and frame to
 * grey tones. GetImage creates a bitmap through a drawing factory, paints into it and returns it
 * to the caller.
 */
using System;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Data.Common.Matching.UI
{
    public class AmpelPainter
    {
        public static DisplayStyles DefaultDisplayStyle { get; set; } = DisplayStyles.SquareLights;

        /// <summary>
        /// Copied from DefaultDisplayStyle when the painter is created; later changes to the
        /// default leave existing painters unchanged.
        /// </summary>
        public DisplayStyles DisplayStyle { get; set; } = DefaultDisplayStyle;

        public static Color ColorRedLight { get; private set; } = Color.IndianRed;

        public static Color ColorYellowLight { get; private set; } = Color.Yellow;

        public static Color ColorGreenLight { get; private set; } = Color.LightGreen;

        public static Color ColorInvalidLight { get; private set; } = Color.FromArgb(64, 64, 64);

        public static Color ColorDisabledLight { get; private set; } = Color.LightGray;

        public Color ForeColor { get; set; } = Color.LightGray;

        public Color BackColor { get; set; } = Color.FromArgb(32, 32, 32);

        public bool PaintEnabled { get; set; } = true;

        public AmpelPainter()
        {
        }

        public void PaintInto(IGraphics g, Rectangle rt,
            AmpelValues value)
        {
            switch (DisplayStyle)
            {
                case DisplayStyles.SquareLights:
                    PaintIntoRectLights(g, rt, value);
                    break;
                case DisplayStyles.Rectangle:
                    PaintIntoRectangle(g, rt, value);
                    break;
                // Any style other than the two named ones draws round lights.
                default:
                    PaintIntoRoundLights(g, rt, value);
                    break;
            }
        }

        public IImage GetImage(Size s, AmpelValues value, IDrawingFactory df = null)
        {
            // Falls back to the shared factory; if there is none, no image is made and null is
            // returned.
            if (df == null)
                df = Factories.Instance;
            if (df == null)
                return null;

            var bmp = df.CreateBitmap(s.Width, s.Height);
            using (var g = bmp.CreateGraphics())
            {
                PaintInto(
                    g,
                    new Rectangle(0, 0, bmp.Width - 1, bmp.Height - 1),
                    value);
            }
            // Only the graphics object is disposed here; the caller owns the returned bitmap.
            return bmp;
        }

        public static Color GetLightColor(AmpelValues value)
        {
            switch (value)
            {
                case AmpelValues.Red: return ColorRedLight;
                case AmpelValues.Yellow: return ColorYellowLight;
                case AmpelValues.Green: return ColorGreenLight;
                // Invalid and any unlisted value share the dark invalid colour.
                default: return ColorInvalidLight;
            }
        }

        public static Color GetLightColor(AmpelValues value, bool enabled)
        {
            // Disabled painting greys every light, whatever the value.
            if (!enabled)
                return ColorDisabledLight;

            return GetLightColor(value);
        }

        void PaintIntoRectangle(IGraphics g, Rectangle rt, AmpelValues value)
        {
            // The rectangle style fills the whole area with the light colour and outlines it in
            // ForeColor.
            using (var fillPen = new SolidBrush(GetLightColor(value, PaintEnabled)))
                g.FillRectangle(fillPen, rt);

            using (var pen = new Pen(ForeColor, 0))
                g.DrawRectangle(pen, rt);
        }

        void PaintIntoRoundLights(IGraphics g, Rectangle rt,
            AmpelValues value)
        {
            Action<IGraphics, Brush, Rectangle> fill =
                (_g, br, r) => _g.FillEllipse(br, r);
            Action<IGraphics, Pen, Rectangle> border =
                (_g, pn, r) => _g.DrawEllipse(pn, r);

            PaintIntoSeparatedLights(g, rt, value, fill, border);
        }

        void PaintIntoRectLights(IGraphics g, Rectangle rt,
            AmpelValues value)
        {
            Action<IGraphics, Brush, Rectangle> fill =
                (_g, br, r) => _g.FillRectangle(br, r);
            Action<IGraphics, Pen, Rectangle> border =
                (_g, pn, r) => { };

            PaintIntoSeparatedLights(g, rt, value, fill, border);
        }

        void PaintIntoSeparatedLights(IGraphics g, Rectangle rt, AmpelValues value, Action<IGraphics, Brush, Rectangle> fill, Action<IGraphics, Pen, Rectangle> border)
        {
            // The lights are laid out in a fixed 100 by 300 space as three 90 by 90 cells at y 5,
            // 105 and 205, each with a 5-unit margin.
            var rtAmpel = new Rectangle(0, 0, 100, 300);
            var rtRed = new Rectangle(5, 5, 90, 90);

            // Saving and restoring the state keeps the transform and smoothing mode from reaching
            // the caller, even if drawing throws.
            var state = g.Save();
            try
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                var fc = PaintEnabled ? ForeColor : Color.LightGray;
                var bc = PaintEnabled ? BackColor : Color.DarkGray;

                // The background is filled before the transform is applied, so it covers rt in the
                // caller's coordinates.
                using (Brush fill_br = new SolidBrush(bc))
                    g.FillRectangle(fill_br, rt);

                using (var pn = new Pen(fc))
                {
                    var m = ((RectangleF)rtAmpel).GetTransformation(rt);
                    // The prepended matrix scales the 100 by 300 layout into rt, so the cells that
                    // follow are given in rtAmpel units.
                    g.MultiplyTransform(m, MatrixOrder.Prepend);
                    // Only the light matching the value is filled; Invalid fills all three with
                    // the invalid colour, or the disabled colour when painting is off.
                    if (value == AmpelValues.Red ||
                        value == AmpelValues.Invalid)
                        using (Brush fill_br = new SolidBrush(GetLightColor(value, PaintEnabled)))
                            fill(g, fill_br, rtRed);
                    border(g, pn, rtRed);
                    // Moves the cell down one 100-unit slot to the next light.
                    rtRed.Y += 100;
                    if (value == AmpelValues.Yellow ||
                        value == AmpelValues.Invalid)
                        using (Brush fill_br = new SolidBrush(GetLightColor(value, PaintEnabled)))
                            fill(g, fill_br, rtRed);
                    border(g, pn, rtRed);
                    rtRed.Y += 100;
                    if (value == AmpelValues.Green ||
                        value == AmpelValues.Invalid)
                        using (Brush fill_br = new SolidBrush(GetLightColor(value, PaintEnabled)))
                            fill(g, fill_br, rtRed);
                    border(g, pn, rtRed);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }
    }
}
