/*
 * Lets BrushEditor paint EditableBrush values by passing each one on as a Brush with the original
 * context, graphics and bounds. The edit style stays BrushEditor's own and is not forced to a
 * drop-down.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    [PreferredDisplaySize(32, 16)]
    public class EditableBrushEditor : BrushEditor
    {
        public override void PaintValue(PaintValueEventArgs e)
        {
            EditableBrush value = e.Value as EditableBrush;
            Brush tempBrush = value;
            PaintValueEventArgs e2 = new PaintValueEventArgs(e.Context, tempBrush, e.Graphics, e.Bounds);
            base.PaintValue(e2);
        }
    }
}
