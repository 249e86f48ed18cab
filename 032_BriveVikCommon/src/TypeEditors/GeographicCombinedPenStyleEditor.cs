/*
 * Paints a GeographicCombinedPenStyle as a horizontal line across the middle of the value box, in
 * a color that derived classes can change through GetColor. Antialiasing is switched on just for
 * this line, and the caller's smoothing mode is restored afterwards.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using System.ComponentModel.Design;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.TypeEditors
{
    public class GeographicCombinedPenStyleEditor : LTTypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        protected virtual Color GetColor(ITypeDescriptorContext context)
        {
            return context.ForeColor();
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Base painting runs first, so a value of another type leaves only what the base drew.
            base.PaintValue(e);
            // Valiedieren des Wertes
            if (!(e.Value is GeographicCombinedPenStyle))
                return;

            GeographicCombinedPenStyle gcps = (GeographicCombinedPenStyle)e.Value;
            // Pen width scales with the box height: a 16-pixel-high box gives 16 / 4.3, about 3.7.
            var pen = new Pen(GetColor(e.Context), e.Bounds.Height / 4.3f);
            // Integer division: with Top 0 and Height 15, y is 7.
            int y = e.Bounds.Top + e.Bounds.Height / 2;

            SmoothingMode oldSmoothingMode = e.Graphics.SmoothingMode;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Leaves a 2-pixel margin at each end of the line.
            GeographicCombinedPenStyleAdapter.DrawLine(e.Graphics, pen, gcps, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);

            e.Graphics.SmoothingMode = oldSmoothingMode;
        }
    }
}
