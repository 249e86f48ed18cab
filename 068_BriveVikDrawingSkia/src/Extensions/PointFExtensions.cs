/*
 * Converts floating-point points between PointF and SKPoint, singly or as arrays. One array
 * overload can also close an open polygon by repeating its first point.
 */
using System.Linq;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class PointFExtensions
    {
        internal static SKPoint ToSkia(this PointF point)
        {
            return new SKPoint(point.X, point.Y);
        }

        internal static PointF FromSkia(this SKPoint p)
        {
            return new PointF(p.X, p.Y);
        }

        internal static SKPoint[] ToSkia(this PointF[] pts)
        {
            return pts.Select(ToSkia).ToArray();
        }

        internal static SKPoint[] ToSkia(this PointF[] pts, bool closePolygon)
        {
            // A point is appended only when there are at least three points, the ends differ and
            // closePolygon is set; for example (0,0),(1,0),(1,1) becomes four points ending at
            // (0,0).
            if (pts.Length > 2 && pts[0] != pts[pts.Length - 1] && closePolygon)
            {
                return pts.Concat(new[] {pts[0]}).Select(ToSkia).ToArray();
            }

            return pts.ToSkia();
        }

        internal static PointF[] FromSkia(this SKPoint[] pts)
        {
            return pts.Select(FromSkia).ToArray();
        }
    }
}
