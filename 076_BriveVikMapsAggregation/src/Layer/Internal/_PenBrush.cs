/*
 * Owns its own copies of a fill brush and an outline pen. The constructor and both Replace methods
 * store clones, Replace disposes the old object first, and Dispose releases both.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using SystemColor = System.Drawing.Color;
using SystemDataRowState = System.Data.DataRowState;

namespace BriveVik.Maps.Aggregation.Layer.Internal
{
    [System.Diagnostics.DebuggerDisplay("Brush={Brush}, Pen={Pen}, Type={GetType()}")]
    public class _PenBrush : IDisposable
    {
        public _PenBrush(Brush brush, Pen pen)
        {
            this.Brush = brush.CloneTyped();
            this.Pen = pen.CloneTyped();
        }

        public Brush Brush { get; private set; }
        public Pen Pen { get; private set; }

        public void ReplaceBrush(Brush brush)
        {
            // Reference equality stops the current brush from being disposed and then cloned after
            // its disposal.
            if (brush == Brush)
                return;

            if (this.Brush != null)
                this.Brush.Dispose();
            this.Brush = brush.CloneTyped();
        }

        public void ReplacePen(Pen pen)
        {
            // The same guard for the pen: without it, the current pen would be disposed before it
            // is cloned.
            if (pen == Pen)
                return;

            if (this.Pen != null)
                this.Pen.Dispose();
            this.Pen = pen.CloneTyped();
        }

        public void Dispose()
        {
            if (this.Brush != null)
                this.Brush.Dispose();
            // Clearing the references after disposing means a second Dispose call does nothing.
            this.Brush = null;
            if (this.Pen != null)
                this.Pen.Dispose();
            this.Pen = null;
        }
    }
}
