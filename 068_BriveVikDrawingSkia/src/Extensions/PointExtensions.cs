/*
 * Converts integer points between Point and SKPointI, singly or as arrays. The array versions map
 * each element in order into a new array.
 */
using System.Linq;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class PointExtensions
    {
        internal static SKPointI ToSkia(this Point point)
        {
            return new SKPointI(point.X, point.Y);
        }

        internal static Point FromSkia(this SKPointI p)
        {
            return new Point(p.X, p.Y);
        }

        internal static SKPointI[] ToSkia(this Point[] pts)
        {
            // A null array makes Select throw ArgumentNullException.
            return pts.Select(ToSkia).ToArray();
        }

        internal static Point[] FromSkia(this SKPointI[] pts)
        {
            return pts.Select(FromSkia).ToArray();
        }
    }
}
