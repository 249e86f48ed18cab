/*
 * Builds SkiaSharp paths that pass smoothly through a series of points by fitting a cubic spline.
 * The open and add-to-path entry points call one solver, which sets up one equation row per
 * segment, solves the rows for each segment's first control point, then adds one cubic Bézier per
 * segment. The closed variant repeats the first point before solving and then closes the path.
 */
using System;
using System.Linq;
using SkiaSharp;
using BriveVik.Drawing.Skia.Extensions;

namespace BriveVik.Drawing.Skia.Internal
{
    internal static class CurveHelper
    {
        /// <summary>
        /// One row of the tridiagonal system: a, b and c are the coefficients below, on and above
        /// the diagonal, r is the right-hand side and p is the solved control point; X and Y hold
        /// equal coefficients so both axes are solved together.
        /// </summary>
        private struct Scratch
        {
            public SKPoint a, b, c, r, p;
        }

        public static SKPath GetCurveAsPath(this SKPoint[] pts, float tension) => MakeCubicSplineInterpolation(pts, tension);

        /// <summary>
        /// Draws the PointFf curve on to the specified SKPath.
        /// </summary>
        public static void AddCurve(SKPath path, SKPoint[] pts, float tension) => MakeCubicSplineInterpolation(path, pts, tension);

        public static SKPath GetCurveAsClosedPath(this SKPoint[] pts, float tension)
        {
            TraceHelper.AssertNotImplemented();
            // Appends the start point when the ends differ, building a new array so the caller's
            // array is unchanged.
            if (pts[0] != pts[pts.Length - 1])
            {
                pts = pts.Append(pts[0]).ToArray();
            }
            var path = MakeCubicSplineInterpolation(pts, tension);
            path.Close();
            return path;
        }
        public static SKPoint[] FromCurveParams(this PointF[] points, int offset, int numberOfSegments)
        {
            if (points == null)
                throw new ArgumentNullException("points");

            // N segments need N+1 points, so offset 2 with 3 segments takes points 2 through 5; a
            // run covering the whole array converts it in one call.
            if (offset == 0 && numberOfSegments == points.Length - 1)
                return points.ToSkia();
            else
                return points.Skip(offset).Take(numberOfSegments + 1).Select(_p => _p.ToSkia()).ToArray();
        }

        /// <summary>
        /// Creates the cubic spline.
        /// </summary>
        static SKPath MakeCubicSplineInterpolation(SKPoint[] pts, float tension)
        {
            var path = new SKPath();
            MakeCubicSplineInterpolation(path, pts, tension);
            return path;
        }

        static void MakeCubicSplineInterpolation(SKPath path, SKPoint[] pts, float tension)
        {
            // http://devmag.org.za/2011/04/05/bzier-curves-a-tutorial/

            int ptslength = pts.Length;
            // Fewer than two points add nothing, and two points give a straight line.
            if (ptslength < 2)
                return;

            if (ptslength == 2)
            {
                path.MoveTo((float)pts[0].X, (float)pts[0].Y);
                path.LineTo((float)pts[1].X, (float)pts[1].Y);
                return;
            }

            var count = ptslength - 1;

            // One row per segment; with three points only the two boundary rows exist and the
            // middle loop does not run.
            var l = new Scratch[count];
            l[0].a = new SKPoint(0f, 0f);
            l[0].b = new SKPoint(2f, 2f);
            l[0].c = new SKPoint(1f, 1f);
            l[0].r = new SKPoint(pts[0].X + 2 * pts[1].X, pts[0].Y + 2 * pts[1].Y);

            for (int i = 1; i < count - 1; i++)
            {
                l[i].a = new SKPoint(1f, 1f);
                l[i].b = new SKPoint(4f, 4f);
                l[i].c = new SKPoint(1f, 1f);
                l[i].r = new SKPoint(4 * pts[i].X + 2 * pts[i + 1].X, 4 * pts[i].Y + 2 * pts[i + 1].Y);
            }

            l[count - 1].a = new SKPoint(2f, 2f);
            l[count - 1].b = new SKPoint(7f, 7f);
            l[count - 1].c = new SKPoint(0f, 0f);
            l[count - 1].r = new SKPoint(8 * pts[count - 1].X + pts[ptslength - 1].X, 8 * pts[count - 1].Y + pts[ptslength - 1].Y);

            // solves Ax=b with the Thomas algorithm (from Wikipedia)
            for (int i = 1; i < count; i++)
            {
                var m = l[i].a.X / l[i - 1].b.X;
                var n = l[i].a.Y / l[i - 1].b.Y;

                l[i].b = l[i].b - new SKPoint(m * l[i - 1].c.X, n * l[i - 1].c.Y);
                l[i].r = l[i].r - new SKPoint(m * l[i - 1].r.X, n * l[i - 1].r.Y);
            }

            l[count - 1].p = new SKPoint(l[count - 1].r.X / l[count - 1].b.X, l[count - 1].r.Y / l[count - 1].b.Y);
            // Back substitution starts at ptslength-3, which equals count-2, the second-to-last
            // row.
            for (int i = ptslength - 3; i >= 0; --i)
            {
                l[i].p = new SKPoint((l[i].r.X - l[i].c.X * l[i + 1].p.X) / l[i].b.X, (l[i].r.Y - l[i].c.Y * l[i + 1].p.Y) / l[i].b.Y);
            }

            path.MoveTo(pts[0].X, pts[0].Y);

            // The second control point mirrors the next segment's first control point about the
            // shared point, so the tangent stays continuous.
            for (int i = 0; i < count - 1; i++) {
                var a = new SKPoint(2 * pts[i + 1].X - l[i + 1].p.X, 2 * pts[i + 1].Y - l[i + 1].p.Y);
                path.CubicTo(l[i].p.X, l[i].p.Y, a.X, a.Y, pts[i + 1].X, pts[i + 1].Y);
            }
            // The last segment has no following control point, so it uses the midpoint of the end
            // point and its own first control point.
            var p1 = new SKPoint( 0.5f * (pts[ptslength - 1].X + l[count - 1].p.X), 0.5f * (pts[ptslength - 1].Y + l[count - 1].p.Y));
            path.CubicTo(l[count - 1].p.X, l[count - 1].p.Y, p1.X, p1.Y, pts[count].X, pts[count].Y);
        }
    }
}
