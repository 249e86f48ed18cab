using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    /// <summary>
    /// Records for the line segments of polygons and polylines which keys (area IDs, border
    /// types) they belong to, by the segments' midpoints. A border segment shared by two areas
    /// then finds both areas as its neighbours, and a split line finds the type recorded for its
    /// position. Points pass through PointTransformation (if set) first, so that slightly
    /// different coordinates of the same point can be made equal.
    /// </summary>
    internal class MelraniaBorderExportPointMatcher
    {
        private readonly Dictionary<PointF, List<object>> m_keysByMidpoint;

        public MelraniaBorderExportPointMatcher(uint capacity)
        {
            m_keysByMidpoint = new Dictionary<PointF, List<object>>((int)Math.Min(capacity, 1000000u));
        }

        /// <summary>
        /// Applied to every point before it is recorded or looked up.
        /// </summary>
        public Func<PointF, PointF> PointTransformation { get; set; }

        private PointF Transform(PointF pt)
        {
            return PointTransformation == null ? pt : PointTransformation(pt);
        }

        private static PointF Midpoint(PointF a, PointF b)
        {
            return new PointF((a.X + b.X) / 2f, (a.Y + b.Y) / 2f);
        }

        /// <summary>
        /// Records the key for every segment of the line.
        /// </summary>
        public void AddPoints(IEnumerable<PointF> points, object key)
        {
            PointF[] pts = points.Select(Transform).ToArray();
            for (int i = 1; i < pts.Length; i++)
            {
                PointF mid = Midpoint(pts[i - 1], pts[i]);
                List<object> keys;
                if (!m_keysByMidpoint.TryGetValue(mid, out keys))
                {
                    keys = new List<object>(2);
                    m_keysByMidpoint.Add(mid, keys);
                }
                if (!keys.Contains(key))
                    keys.Add(key);
            }
        }

        /// <summary>
        /// Records the key for every segment of every ring of the polygon (closing segments
        /// included).
        /// </summary>
        public void AddPolygon(PolyPolygonF polyPolygon, object key)
        {
            foreach (PolygonF polygon in polyPolygon.Polygons)
            {
                PointF[] ring = polygon.Points;
                if (ring == null || ring.Length == 0)
                    continue;
                if (ring.Length > 1 && !ring[0].Equals(ring[ring.Length - 1]))
                    ring = ring.Concat(new[] { ring[0] }).ToArray();
                AddPoints(ring, key);
            }
        }

        /// <summary>
        /// The midpoint of the middle segment of the line (transformed), to look its keys up
        /// with; the single point for a line of one point.
        /// </summary>
        public PointF GetSomeTestMidpoint(PointF[] points)
        {
            if (points == null || points.Length == 0)
                return PointF.Empty;
            if (points.Length == 1)
                return Transform(points[0]);
            int i = (points.Length - 1) / 2;
            return Midpoint(Transform(points[i]), Transform(points[i + 1]));
        }

        /// <summary>
        /// The keys recorded for the segment with this midpoint; empty if there are none.
        /// </summary>
        public IEnumerable<object> GetKeysForMidpoint(PointF midpoint)
        {
            List<object> keys;
            if (m_keysByMidpoint.TryGetValue(midpoint, out keys))
                return keys;
            return Enumerable.Empty<object>();
        }

        /// <summary>
        /// Splits the line wherever the keys recorded for its segments change; consecutive pieces
        /// share the point at which they were split.
        /// </summary>
        public IEnumerable<IEnumerable<PointF>> SplitToUniqueKeys(IEnumerable<PointF> points)
        {
            PointF[] pts = points.ToArray();
            if (pts.Length < 2)
            {
                yield return pts;
                yield break;
            }
            List<PointF> current = new List<PointF> { pts[0] };
            List<object> currentKeys = null;
            for (int i = 1; i < pts.Length; i++)
            {
                List<object> keys = GetKeysForMidpoint(Midpoint(Transform(pts[i - 1]), Transform(pts[i]))).ToList();
                if (currentKeys != null && !SameKeys(currentKeys, keys))
                {
                    yield return current;
                    current = new List<PointF> { pts[i - 1] };
                }
                current.Add(pts[i]);
                currentKeys = keys;
            }
            yield return current;
        }

        private static bool SameKeys(List<object> a, List<object> b)
        {
            return a.Count == b.Count && a.All(b.Contains);
        }
    }
}
