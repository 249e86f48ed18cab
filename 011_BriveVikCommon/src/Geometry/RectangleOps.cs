/*
 * Value helpers for GDI+ rectangles that allow negative width or height. Flip and Mirror reverse a
 * rectangle along one axis by moving its origin to the opposite edge and negating that extent, and
 * NormalizeRect uses them to turn such a rectangle back into one with non-negative size over the
 * same area. Union, FlipAt, Center and GetAlignedRect build new rectangles from edges or an anchor
 * point; inputs are never changed.
 */
using System;
using System.Drawing;

namespace BriveVik.Common.Geometry
{
    public static partial class RectangleOps
    {
        /// <summary>
        /// Union of two rectangles.
        /// </summary>
        public static RectangleF Union(RectangleF frt1, RectangleF frt2)
        {
            // Takes the smaller left and top and the larger right and bottom, with right and
            // bottom computed as Left + Width and Top + Height. Example: (0,0,10,10) and
            // (5,5,10,10) give (0,0,15,15).
            float x1 = Math.Min(frt1.Left, frt2.Left);
            float y1 = Math.Min(frt1.Top, frt2.Top);
            float x2 = Math.Max(frt1.Left + frt1.Width, frt2.Left + frt2.Width);
            float y2 = Math.Max(frt1.Top + frt1.Height, frt2.Top + frt2.Height);
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        // Flipps rect on the x-Axis
        public static RectangleF Flip(RectangleF frt)
        { return new RectangleF(frt.Left, frt.Top + frt.Height, frt.Width, -frt.Height); }

        /// <summary>
        /// Reflects across the horizontal line y = fptFlip.Y, so the new top is 2·y − Bottom;
        /// fptFlip.X is not used. Example: (0,10,5,4) flipped at y = 20 gives top 40 − 14 = 26.
        /// </summary>
        public static RectangleF FlipAt(RectangleF frt, PointF fptFlip)
        {
            var rtn = new RectangleF(frt.Left, 2 * fptFlip.Y - frt.Bottom, frt.Width, frt.Height);
            return NormalizeRect(rtn);
        }

        /// <summary>
        /// Moves X to the right edge and negates Width, so the result covers the same area but runs
        /// right to left.
        /// </summary>
        public static RectangleF Mirror(RectangleF frt)
        { return new RectangleF(frt.Left + frt.Width, frt.Top, -frt.Width, frt.Height); }

        /// <summary>
        /// Use normalize when calling RectangleF.Intersect() or other methods that 
        /// don't support mirrored or flipped rects.
        /// </summary>
        public static RectangleF NormalizeRect(RectangleF frt)
        {
            var rt = frt;

            // Applying Mirror or Flip to a negative extent moves the origin back to the smaller
            // coordinate and makes the size positive. Example: (10,0,-4,3) becomes (6,0,4,3).
            // Non-negative sizes pass through unchanged.
            if (rt.Width < 0) rt = RectangleOps.Mirror(rt);
            if (rt.Height < 0) rt = RectangleOps.Flip(rt);

            return rt;
        }

        // Flipps rect on the x-Axis
        public static Rectangle Flip(Rectangle frt)
        {
            return new Rectangle(frt.Left, frt.Top + frt.Height, frt.Width, -frt.Height);
        }

        public static Rectangle Mirror(Rectangle frt)
        {
            return new Rectangle(frt.Left + frt.Width, frt.Top, -frt.Width, frt.Height);
        }

        public static Rectangle NormalizeRect(Rectangle frt)
        {
            var rt = frt;
            if (rt.Width < 0) rt = RectangleOps.Mirror(rt);
            if (rt.Height < 0) rt = RectangleOps.Flip(rt);
            return rt;
        }

        /// <summary>
        /// Puts the rectangle's midpoint on fpt and keeps its size; the original location is
        /// discarded.
        /// </summary>
        public static RectangleF Center(RectangleF frt, PointF fpt)
        {
            return new RectangleF(fpt.X - frt.Width / 2, fpt.Y - frt.Height / 2, frt.Width, frt.Height);
        }

        /// <summary>
        /// Shifts the anchor fpt by none, half or all of the size per axis, so Near makes it the
        /// left or top, Center the midpoint and Far the right or bottom. Vertical comes before
        /// horizontal in the parameters. Example: size 10x4, fpt (50,50), horizontal Far and
        /// vertical Center give (40,48).
        /// </summary>
        public static RectangleF GetAlignedRect(RectangleF frt, PointF fpt, StringAlignment saVert, StringAlignment saHorz)
        {
            switch (saHorz)
            {
                case StringAlignment.Center:
                    fpt.X = (fpt.X - frt.Width / 2);
                    break;
                case StringAlignment.Far:
                    fpt.X = (fpt.X - frt.Width);
                    break;
            }

            switch (saVert)
            {
                case StringAlignment.Center:
                    fpt.Y = (fpt.Y - frt.Height / 2);
                    break;
                case StringAlignment.Far:
                    fpt.Y = (fpt.Y - frt.Height);
                    break;
            }

            return new RectangleF(fpt, frt.Size);
        }
    }
}
