/*
 * A drop-down brush editor that paints an EditableBrush by passing it on as a Brush to the
 * inherited brush painting.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    [PreferredDisplaySize(32, 16)]
    public class EditableBrushDropDownEditor : BrushDropDownEditor
    {
        public override void PaintValue(PaintValueEventArgs e)
        {
            EditableBrush value = e.Value as EditableBrush;
            Brush tempBrush = value;
            // Context, graphics and bounds are copied unchanged; only the value is swapped for the
            // Brush.
            PaintValueEventArgs e2 = new PaintValueEventArgs(e.Context, tempBrush, e.Graphics, e.Bounds);
            base.PaintValue(e2);
        }
    }
}
