/*
 * Paints a LineCap value as a thick horizontal line that carries the cap at its start, drawn in
 * the context's fore color with antialiasing. The caller's smoothing mode is restored afterwards.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Common.TypeEditors
{
    public class LineCapEditor : LTTypeEditor
    {
        public LineCapEditor()
        { }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            if (!(e.Value is LineCap))
                return;


            IGraphics g = e.Graphics;
            // A width of 4 makes the cap shape large enough to see.
            Pen linepen = new Pen(e.Context.ForeColor(), 4);
            linepen.StartCap = (LineCap)e.Value;

            // Float division keeps the exact middle: a height of 15 with Top 0 gives 7.5.
            float y = e.Bounds.Top + e.Bounds.Height / 2f;

            SmoothingMode oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The start is inset 8 from the left, where the cap is drawn, and the end only 2 from
            // the right.
            g.DrawLine(linepen, e.Bounds.Left + 8, y, e.Bounds.Left + e.Bounds.Width - 2, y);
            g.SmoothingMode = oldSmoothingMode;
        }
    }
}
