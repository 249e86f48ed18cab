/*
 * Paints an EditableBrush as a plain color swatch. It reduces the brush to its representative
 * color and hands that color to the inherited color painting.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors
{
    [PreferredDisplaySize(32, 16)]
    public class EditableBrushColorOnlyDropDownEditor : ColorDropDownEditor
    {
        public override void PaintValue(PaintValueEventArgs e)
        {
            EditableBrush value = e.Value as EditableBrush;
            // A value that isn't an EditableBrush paints nothing at all, because base painting is
            // skipped too.
            if (value == null) return;
            Brush tempBrush = value;
            Color repColor = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(tempBrush);
            // Context, graphics and bounds are passed on unchanged; only the value is replaced by
            // the color.
            PaintValueEventArgs e2 = new PaintValueEventArgs(e.Context, repColor, e.Graphics, e.Bounds);
            base.PaintValue(e2);
        }
    }
}
