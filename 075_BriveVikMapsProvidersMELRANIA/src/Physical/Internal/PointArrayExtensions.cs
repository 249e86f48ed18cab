/*
 * Geometric queries on point arrays. GetBoundingBox scans the points once for their extreme
 * coordinates. GetMostDistantPoints first reduces the points to their convex hull with ConvexHull,
 * then compares every pair of hull points. ConvexHull relies on Cross to tell which way three
 * points turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA
{
    /// <summary>
    /// Abfragen auf Punktfolgen (Ringe und Linien der MELRANIA-Ebenen).
    /// </summary>
    internal static class PointArrayExtensions
    {
        /// <summary>
        /// Das umschliessende Rechteck der Punkte; leer ohne Punkte.
        /// </summary>
        public static RectangleF GetBoundingBox(this PointF[] pts)
        {
            // Null and empty input both give RectangleF.Empty instead of throwing.
            if (pts == null || pts.Length == 0)
                return RectangleF.Empty;
            // Seeding with the first point lets the loop start at index 1, and a single point
            // gives a rectangle of width and height zero at that point.
            float minX = pts[0].X, minY = pts[0].Y, maxX = pts[0].X, maxY = pts[0].Y;
            for (int i = 1; i < pts.Length; i++)
            {
                minX = Math.Min(minX, pts[i].X);
                minY = Math.Min(minY, pts[i].Y);
                maxX = Math.Max(maxX, pts[i].X);
                maxY = Math.Max(maxY, pts[i].Y);
            }
            return RectangleF.FromLTRB(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Die beiden Punkte mit dem groessten Abstand voneinander (gesucht auf der konvexen Huelle).
        /// Bei nur einem Punkt ist es zweimal derselbe.
        /// </summary>
        public static Tuple<PointF, PointF> GetMostDistantPoints(this PointF[] pts)
        {
            if (pts == null || pts.Length == 0)
                throw new ArgumentException("Keine Punkte", nameof(pts));

            // Only hull points can be farthest apart, so the pair search runs over the hull alone.
            var hull = ConvexHull(pts);
            PointF best1 = hull[0], best2 = hull[0];
            // Starting below any squared distance makes the first pair win. With one distinct
            // point the loops never run and hull[0] is returned twice.
            double bestDist = -1;
            for (int i = 0; i < hull.Count; i++)
            {
                for (int j = i + 1; j < hull.Count; j++)
                {
                    double dx = hull[j].X - hull[i].X;
                    double dy = hull[j].Y - hull[i].Y;
                    // Squared distances order pairs the same way as distances, so no root is
                    // taken. Example: hull (0,0), (4,0), (4,3) gives 16, 25 and 9, so (0,0) and
                    // (4,3) are returned; on ties the first pair found stays.
                    double d = dx * dx + dy * dy;
                    if (d > bestDist)
                    {
                        bestDist = d;
                        best1 = hull[i];
                        best2 = hull[j];
                    }
                }
            }
            return Tuple.Create(best1, best2);
        }

        // Konvexe Huelle nach dem Monotone-Chain-Verfahren.
        private static List<PointF> ConvexHull(PointF[] pts)
        {
            // Duplicates are removed, so fewer than three distinct points are returned here as
            // they are.
            var sorted = pts.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (sorted.Count < 3)
                return sorted;
            var hull = new List<PointF>();
            // Pass 0 builds the lower hull over points sorted by X then Y, and pass 1 builds the
            // upper hull over the reversed list; start keeps pass 1 from popping points of pass 0.
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                foreach (var p in sorted)
                {
                    // Any turn that is not strictly counter-clockwise, collinear ones included,
                    // pops the previous point.
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                // The last point of each pass is the first point of the next one, so it is dropped
                // to avoid listing it twice.
                hull.RemoveAt(hull.Count - 1);
                sorted.Reverse();
            }
            return hull;
        }

        private static double Cross(PointF o, PointF a, PointF b)
        {
            // Positive when b lies counter-clockwise of the direction from o to a. Widening to
            // double before subtracting keeps the products from losing float precision.
            return ((double)a.X - o.X) * ((double)b.Y - o.Y) - ((double)a.Y - o.Y) * ((double)b.X - o.X);
        }
    }
}
