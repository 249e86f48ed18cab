/*
 * Wraps both rectangles, integer or float, as parallelograms and hands them to the parallelogram
 * extension, so the returned matrix maps the source rectangle's corners onto the destination's.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Geometry
{
    public static partial class RectangleOps
    {
        public static Matrix GetTransformation(Rectangle rt1, Rectangle rt2)
        {
            return new ParallelogramF(rt1).GetTransformation(new ParallelogramF(rt2));
        }

        public static Matrix GetTransformation(RectangleF rtSrc, RectangleF rtDst)
        {
            return new ParallelogramF(rtSrc).GetTransformation(new ParallelogramF(rtDst));
        }
    }
}
