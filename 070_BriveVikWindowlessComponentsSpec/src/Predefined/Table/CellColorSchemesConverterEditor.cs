/*
 * Dropdown property editor for CellColorSchemes that paints a small preview into the given bounds.
 * The preview has four stacked bands, alternating white and green for Alternate or all white for
 * Uniform, with a vertical line through the middle.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
    public class CellColorSchemesConverterEditor : LTTypeEditor
    {
        public CellColorSchemesConverterEditor()
        {
        }

        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            if (e.Value == null)
            {
                /* Wird nach Öffnen des Dropdowns der Editor geschlossen (Enter, Mausklick)
                 * wird leider PaintValue gerufen, aber Value ist der alte Wert und e.Value ist null
                 */
                return;
            }

            Brush backUnify = Brushes.White;
            Brush backAlternate = Brushes.Green;

            // For Uniform both brushes become white, so the same banding loop draws a plain
            // preview.
            if (object.Equals(e.Value, CellColorSchemes.Uniform))
                backAlternate = backUnify;

            int subdivs = 4;
            // Integer division: a height of 17 gives bands of 4, which cover 16 pixels and leave
            // the last row unpainted.
            int rectHeight = e.Bounds.Height / subdivs;

            // One pixel is taken off the width because DrawRectangle draws the right edge at X +
            // Width, which would fall outside the bounds.
            var r = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, rectHeight);

            // The caller's smoothing mode is saved here and restored at the end, so the shared
            // Graphics is left as it was.
            var gOld = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            for (int i = 0; i < subdivs; i++)
            {
                e.Graphics.FillRectangle(i % 2 == 0 ? backUnify : backAlternate, r);
                e.Graphics.DrawRectangle(Pens.Black, r);
                r.Y += rectHeight;
            }

            var x = e.Bounds.X + e.Bounds.Width / 2;
            e.Graphics.DrawLine(Pens.Black, x, e.Bounds.Top, x, e.Bounds.Bottom - 1);

            e.Graphics.SmoothingMode = gOld;
        }
    }
}
