/*
 * Shifts a rectangle that is laid out around a centre point, so that the edge picked by a
 * StringFormat's horizontal and vertical alignment sits on that point instead of the rectangle's
 * middle.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Text;

public static class AlignmentOffset
{
    public static SizeF GetCenteredRectOffset(StringFormat sf, SizeF rectSize)
    {
        return GetCenteredRectOffset(sf.Alignment, sf.LineAlignment, rectSize);
    }

    public static SizeF GetCenteredRectOffset(StringAlignment hAlignment, StringAlignment vAlignment, SizeF rectSize)
    {
        SizeF szOffset = SizeF.Empty;

        // Near moves by plus half the size, Far by minus half, and Center leaves zero. Example:
        // width 10 with Near gives +5, so a box spanning -5..5 moves to 0..10 and its left edge
        // meets the old centre.
        if (vAlignment == StringAlignment.Far)
        {
            szOffset.Height = rectSize.Height / -2f;
        }
        else if (vAlignment == StringAlignment.Near)
        {
            szOffset.Height = rectSize.Height / 2f;
        }

        if (hAlignment == StringAlignment.Near)
        {
            szOffset.Width = rectSize.Width / 2f;
        }
        else if (hAlignment == StringAlignment.Far)
        {
            szOffset.Width = rectSize.Width / -2f;
        }

        return szOffset;

    }

    public static RectangleF OffsetCenteredRect(RectangleF rt, StringFormat sf)
    {
        SizeF sz = GetCenteredRectOffset(sf, rt.Size);

        rt.Offset(sz.Width, sz.Height);

        return rt;
    }

    public static PointF OffsetCenteredRectMidpoint(PointF pt, SizeF sz, StringFormat sf)
    {
        SizeF sz2 = GetCenteredRectOffset(sf, sz);

        return new PointF(pt.X + sz2.Width, pt.Y + sz2.Height);
    }
}
