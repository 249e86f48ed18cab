using System;
using System.Collections.Generic;

namespace BriveVik.Drawing
{
    public static class PointFSetExtensions
    {
        /// <summary>
        /// The point of the set that lies nearest to the centre (mean) of all points, e.g. a
        /// representative point of a point cloud that is one of its own points. PointF.Empty for
        /// no points.
        /// </summary>
        public static PointF GetMostCentralPoint(this IEnumerable<PointF> points)
        {
            if (points == null)
                return PointF.Empty;

            var list = new List<PointF>(points);
            if (list.Count == 0)
                return PointF.Empty;

            double sx = 0, sy = 0;
            foreach (PointF pt in list)
            {
                sx += pt.X;
                sy += pt.Y;
            }
            double cx = sx / list.Count;
            double cy = sy / list.Count;

            PointF best = list[0];
            double bestDist = double.MaxValue;
            foreach (PointF pt in list)
            {
                double dx = pt.X - cx;
                double dy = pt.Y - cy;
                double d = dx * dx + dy * dy;
                if (d < bestDist)
                {
                    bestDist = d;
                    best = pt;
                }
            }
            return best;
        }

        /// <summary>
        /// The rectangle enclosing all points; RectangleF.Empty for no points.
        /// </summary>
        public static RectangleF GetBoundingBox(this PointF[] points)
        {
            if (points == null || points.Length == 0)
                return RectangleF.Empty;
            float minX = points[0].X, minY = points[0].Y, maxX = points[0].X, maxY = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                minX = Math.Min(minX, points[i].X);
                minY = Math.Min(minY, points[i].Y);
                maxX = Math.Max(maxX, points[i].X);
                maxY = Math.Max(maxY, points[i].Y);
            }
            return RectangleF.FromLTRB(minX, minY, maxX, maxY);
        }
    }
}
