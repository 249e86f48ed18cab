/*
 * Defines a column/row pair and a helper that writes a semi-transparent banner text diagonally
 * across a component's visible area. The component's bounds are clipped to its parent's viewport
 * and then, in device pixels, to the physical paint area. The graphics are then rotated about the
 * area's center along its diagonal, and the caller's transform is restored afterwards even if
 * drawing throws.
 */
using System;
using System.Diagnostics;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    [DebuggerDisplay("Col = {Col}, Row = {Row}")]
    public struct ColRow
    {
        public int Col;
        public int Row;

        public ColRow(int col, int row)
        {
            this.Col = col;
            this.Row = row;
        }
    }

    public class DemoVersionSupport
    {
        public string DemoString { get; set; }

        public WindowlessComponent WindowlessComponent { get; set; }

        public void DrawDemoString(PaintArgs e)
        {
            if (string.IsNullOrEmpty(this.DemoString)) return;
            if (this.WindowlessComponent == null || this.WindowlessComponent.Parent == null) return;

            // The transform is saved before the try block so that the finally block can always
            // restore it.
            IGraphicsStateEx gs = GraphicsStateHelper.SaveTransform(e.Graphics);
            try
            {
                RectangleF r = this.WindowlessComponent.Location.Bounds;
                // The parent is cast to WindowlessComponent for its Viewport; a failed cast is
                // caught below and traced.
                r.Intersect(((WindowlessComponent) this.WindowlessComponent.Parent).Viewport.Bounds);
                // The rectangle is converted into device coordinates so that it can be intersected
                // with PhysicalBounds.
                r = r.TransformRect(e.Graphics.Transform);
                r.Intersect(e.PhysicalBounds);

                Matrix m = new Matrix();
                // The angle is minus atan(height/width) in degrees, so the text follows the
                // rectangle's diagonal. For example, a 400 by 300 area gives about -36.87 degrees.
                m.RotateAt((float) (-(Math.Atan2(r.Height, r.Width) * 180.0) / Math.PI), r.GetCenter());
                // The current transform is replaced rather than combined, because r is already in
                // device coordinates.
                e.Graphics.Transform = m;

                // The font size shrinks with the text length so the string spans roughly 85
                // percent of the width. For example, 400 pixels and 10 characters give size 34.
                Font f = new Font("Arial", r.Width*0.85f / DemoString.Length);
                // Both gradient colours have alpha 140 of 255, and the 90 degree angle runs the
                // fade from white to black vertically.
                Brush b = new LinearGradientBrush(r, Color.FromArgb(140, Color.White), Color.FromArgb(140, Color.Black), 90f);
                StringFormat fmt = (StringFormat) StringFormat.GenericTypographic.Clone();
                fmt.Alignment = StringAlignment.Center;
                fmt.LineAlignment = StringAlignment.Center;
                fmt.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                e.Graphics.DrawString(this.DemoString, f, b, r, fmt);
            }
            catch (Exception ex)
            {
                // Errors are traced and not rethrown, so a failed banner does not abort the
                // surrounding paint.
                TraceHelper.TraceError(ex, true);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(e.Graphics, gs);
            }
        }
    } // class DemoVersionSupport
}
