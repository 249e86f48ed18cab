/*
 * Draws a horizontal scale bar into the args' Bounds, inset by 5 pixels on each side. It draws the
 * filled ranges first, then a tick at the ScaleMax of every range of the MapScale, then optional
 * top and bottom borders. After those come the error icon, a current-map-scale line and a
 * current-scale marker. Each scale is turned into a fraction by MapScale.GetPercentFromScale and
 * then into a pixel offset by PercentToPixel. The painter sets IsInError on the args, and the
 * caller can read it after the call. With a single range the fill uses ColorSingle; with more than
 * one range it uses ColorMultiple.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.UI
{
    public static class MaßstabsbereichPainter
    {
        public static void DrawMaßstabsbereich(MaßstabsbereichPainterArgs e)
        {
            var scale = e.MapScale;
            var r = e.Bounds;
            // With bounds X=0 and Width=200, r covers x 5 to 195, so that 10 pixels of width are
            // taken off.
            r.X = r.X + 5;
            r.Width = r.Width - 10;

            bool single = e.Ranges.Count() == 1;
            var c = e.ColorMultiple;
            if (single)
            {
                c = e.ColorSingle;
            }

            SolidBrush brush = new SolidBrush(c);
            foreach (var mapScaleRange in e.Ranges)
            {
                var x3 = scale.GetPercentFromScale(mapScaleRange.ScaleMin);
                var x4 = scale.GetPercentFromScale(mapScaleRange.ScaleMax);
                // ScaleMax gives the left edge and ScaleMin the right edge of the filled block.
                var X1 = PercentToPixel(r, x4);
                var x2 = PercentToPixel(r, x3);
                SolidBrush drawingBrush = brush;
                var w = x2 - X1;
                // A width of 1 or less, including a negative one where the two edges cross, is
                // still drawn 1 pixel wide. It counts as an error only when there is a single
                // range and ShowError is set.
                if (w <= 1)
                {
                    w = 1;
                    if (e.ShowError && single)
                    {
                        drawingBrush = new SolidBrush(e.ColorError);
                        e.IsInError = true;
                    }
                }

                // The fill leaves 3 pixels free at the top and bottom so that ticks and borders
                // stay visible.
                e.Graphics.FillRectangle(drawingBrush, r.X + X1, r.Y + 3, w, r.Height - 6);
                // Only a red brush made for this range is disposed here; the shared brush is
                // disposed after the loop.
                if (drawingBrush != brush)
                {
                    drawingBrush.Dispose();
                }
            }
            brush.Dispose();

            using (var cBrush = new SolidBrush(e.ColorScale))
            {
                using (var cPen = new Pen(cBrush, 1))
                {
                    foreach (MapScaleRange range in e.MapScale.Ranges.Reverse())
                    {
                        var x4 = scale.GetPercentFromScale(range.ScaleMax);
                        var X1 = PercentToPixel(r, x4);
                        e.Graphics.DrawLine(cPen, r.X + X1, r.Y, r.X + X1, r.Y + r.Height);
                    }
                    if (e.PaintBorderMode == PaintBorderMode.Top || e.PaintBorderMode == PaintBorderMode.Both)
                    {
                        e.Graphics.DrawLine(cPen, r.X, r.Y, r.Right, r.Y);
                    }
                    if (e.PaintBorderMode == PaintBorderMode.Bottom || e.PaintBorderMode == PaintBorderMode.Both)
                    {
                        // Bottom - 1 keeps the line inside the rectangle.
                        e.Graphics.DrawLine(cPen, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
                    }
                }
            }

            // The error icon sits near the left edge and is centred vertically, after the bars so
            // that it is drawn on top.
            if (e.ShowError && e.IsInError && e.ErrorImage != null)
            {
                e.Graphics.DrawImage(e.ErrorImage, r.X + 2, r.Y + r.Height / 2 - e.ErrorImage.Height / 2);
            }

            // The constructor's default of -1 turns this line off; a value of 0 also draws nothing
            // here.
            if (e.CurrentMapScale > 0)
            {
                using (var cBrush = new SolidBrush(e.ColorCurrentMapScale))
                {
                    using (var cPen = new Pen(cBrush, 1))
                    {
                        var p = scale.GetPercentFromScale(e.CurrentMapScale);
                        var X1 = PercentToPixel(r, p);
                        e.Graphics.DrawLine(cPen, r.X + X1, r.Y, r.X + X1, r.Y + r.Height);
                    }
                }
            }
            
            // Unlike CurrentMapScale, a CurrentScale of 0 is still drawn; only negative values
            // turn it off.
            if (e.CurrentScale >= 0)
            {
                using (var cBrush = new SolidBrush(e.ColorCurrentScale))
                {
                    using (var cPen = new Pen(cBrush, 1))
                    {
                        var p = scale.GetPercentFromScale(e.CurrentScale);
                        var X1 = PercentToPixel(r, p);

                        if (e.HighlightCurrentScale)
                        {
                            if (e.MinusImage != null)
                            {
                                e.Graphics.DrawImage(e.MinusImage,
                                    new Point(r.X + 2, r.Y + r.Height / 2 - e.MinusImage.Height / 2));
                            }
                            if (e.PlusImage != null)
                            {
                                e.Graphics.DrawImage(e.PlusImage,
                                    new Point(r.Right - 2 - e.PlusImage.Width,
                                        r.Y + r.Height / 2 - e.PlusImage.Height / 2));
                            }

                            // The line starts one pixel lower, and the location image is centred
                            // on X1 at the top.
                            e.Graphics.DrawLine(cPen, r.X + X1, r.Y +1, r.X + X1, r.Y + r.Height);
                            if (e.LocationImage != null)
                            {
                                e.Graphics.DrawImage(e.LocationImage, new Point(r.X + X1 - e.LocationImage.Width / 2, r.Y + 1));
                            }
                        }
                        else { 
                            e.Graphics.DrawLine(cPen, r.X + X1, r.Y, r.X + X1, r.Y + r.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps percent to 0..1 and scales it by the width, truncating the result. With a width
        /// of 190, 0.5 gives 95, 1.4 gives 190 and -0.2 gives 0. The result is relative to bounds,
        /// so callers add r.X.
        /// </summary>
        public static int PercentToPixel(Rectangle bounds, double percent)
        {
            if (percent < 0)
            {
                percent = 0;
            }

            if (percent > 1)
            {
                percent = 1;
            }

            return (int)(bounds.Width * percent);
        }
    }
}
