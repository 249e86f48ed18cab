using BriveVik.Drawing;
using StringAlignment = BriveVik.Drawing.StringAlignment;

namespace BriveVik.Common.Graphics.Text
{
    public static class AlignmentOffset
    {

        /// <summary>
        /// Gets the offset of a centered rect = half size of a rectangle depending on the alignment of a stringformat
        /// </summary>
        /// <param name="sf">The stringformat that contains the alignment</param>
        /// <param name="rectSize">The rect that needs to be aligned</param>
        /// <returns>The offset. A rect must be positioned by the negative offset</returns>
        public static SizeF GetCenteredRectOffset(StringFormat sf, SizeF rectSize)
        {
            SizeF v = SizeF.Empty;
            if (sf.LineAlignment == StringAlignment.Far)
                v.Height = -rectSize.Height / 2.0f;
            else if (sf.LineAlignment == StringAlignment.Near)
                v.Height = rectSize.Height / 2.0f;

            if (sf.Alignment == StringAlignment.Near)
                v.Width = rectSize.Width / 2.0f;
            else if (sf.Alignment == StringAlignment.Far)
                v.Width = -rectSize.Width / 2.0f;

            return v;
        }

        /// <summary>
        /// Gets the offset of a centered rect = half size of a rectangle depending on the given alignments
        /// </summary>
        /// <param name="hAlignment">horizontal alignment</param>
        /// <param name="vAlignment">vertical alignment</param>
        /// <param name="rectSize">The rect that needs to be aligned</param>
        /// <returns>The offset. A rect must be positioned by the negative offset</returns>
        public static SizeF GetCenteredRectOffset(StringAlignment hAlignment, StringAlignment vAlignment, SizeF rectSize)
        {
            SizeF v = SizeF.Empty;
            if (vAlignment == StringAlignment.Far)
                v.Height = -rectSize.Height / 2.0f;
            else if (vAlignment == StringAlignment.Near)
                v.Height = rectSize.Height / 2.0f;

            if (hAlignment == StringAlignment.Near)
                v.Width = rectSize.Width / 2.0f;
            else if (hAlignment == StringAlignment.Far)
                v.Width = -rectSize.Width / 2.0f;

            return v;
        }

        /// <summary>
        /// Positions a rect such that the midpoint of a rectangle is the base for its position. AKA NetCFs Rectangle-classes Midpoint
        /// </summary>
        /// <param name="rt">The rectangle to position</param>
        /// <param name="sf">An stringformat containing the alignment data</param>
        /// <returns>A rect where the Size-member is unchanged and the position is negated alignment offset</returns>
        public static RectangleF OffsetCenteredRect(RectangleF rt, StringFormat sf)
        {
            var sz = GetCenteredRectOffset(sf, rt.Size);
            rt.Offset(sz.Width, sz.Height);
            return rt;
        }

        /// <summary>
        /// Same offset as OffsetCenteredRect, applied to a point instead of a rectangle.
        /// </summary>
        public static PointF OffsetCenteredRectMidpoint(PointF pt, SizeF sz, StringFormat sf)
        {
            var off = GetCenteredRectOffset(sf, sz);
            return new PointF(pt.X + off.Width, pt.Y + off.Height);
        }
    }
}
