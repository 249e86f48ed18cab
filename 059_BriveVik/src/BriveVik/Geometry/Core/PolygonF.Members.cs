using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public partial class PolygonF
    {
        /// <summary>
        /// Polygon aus den vier Ecken des Rechtecks.
        /// </summary>
        public static implicit operator PolygonF(RectangleF rect)
        {
            return new PolygonF(rect);
        }

        /// <summary>
        /// Der Umriss mit Zwischenpunkten: jede Kante (auch die schliessende) wird in gleich lange
        /// Stuecke von hoechstens segmentLength geteilt, die Form bleibt dieselbe (z.B. damit sie
        /// sich danach punktweise projizieren laesst).
        /// </summary>
        public PolygonF Partition(float segmentLength)
        {
            PointF[] pts = Points;
            if (pts == null || pts.Length < 2 || !(segmentLength > 0))
                return new PolygonF(this);

            int n = pts.Length;
            bool closed = pts[0] == pts[n - 1];
            int edges = closed ? n - 1 : n;
            var result = new List<PointF>(n);
            for (int i = 0; i < edges; i++)
            {
                PointF a = pts[i];
                PointF b = pts[(i + 1) % n];
                result.Add(a);
                double dx = b.X - a.X;
                double dy = b.Y - a.Y;
                int parts = (int)Math.Ceiling(Math.Sqrt(dx * dx + dy * dy) / segmentLength);
                for (int k = 1; k < parts; k++)
                {
                    double t = (double)k / parts;
                    result.Add(new PointF((float)(a.X + dx * t), (float)(a.Y + dy * t)));
                }
            }
            if (closed)
                result.Add(pts[n - 1]);
            return new PolygonF(result);
        }

        /// <summary>
        /// Abstand des Punktes zur Flaeche: 0, wenn er darin liegt, sonst der kleinste Abstand zum Rand.
        /// </summary>
        public virtual double GetDistanceTo(PointF pt)
        {
            if (m_points.Length == 0) return double.MaxValue;
            if (Contains(pt)) return 0;
            if (m_points.Length == 1) return LineF.Distance(m_points[0], pt);
            double best = double.MaxValue;
            for (int i = 0; i < m_points.Length; i++)
                best = Math.Min(best, new LineF(m_points[i], m_points[(i + 1) % m_points.Length]).GetDistanceTo(pt));
            return best;
        }

        /// <summary>
        /// Ein Punkt, der sicher in der Flaeche liegt.
        /// </summary>
        public PointF InnerPoint
        {
            get
            {
                if (m_points.Length == 0) return PointF.Empty;
                if (m_points.Length < 3) return GetCentroid(m_points);
                return GeometryKernel.CFPolyPolygon_middlePoint(new PointF[][] { m_points });
            }
        }

        /// <summary>
        /// Konvexe Huelle der Punkte.
        /// </summary>
        public PolygonF ConvexHull
        {
            get { return new PolygonF(GetConvexHull(m_points)); }
        }

        /// <summary>
        /// Konvexe Huelle einer Punktmenge (Andrew, monotone Kette); der Schlusspunkt wird nicht wiederholt.
        /// </summary>
        internal static PointF[] GetConvexHull(IEnumerable<PointF> points)
        {
            PointF[] pts = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToArray();
            if (pts.Length < 3) return pts;
            PointF[] hull = new PointF[2 * pts.Length];
            int k = 0;
            for (int i = 0; i < pts.Length; i++)
            {
                while (k >= 2 && Cross(hull[k - 2], hull[k - 1], pts[i]) <= 0) k--;
                hull[k++] = pts[i];
            }
            for (int i = pts.Length - 2, t = k + 1; i >= 0; i--)
            {
                while (k >= t && Cross(hull[k - 2], hull[k - 1], pts[i]) <= 0) k--;
                hull[k++] = pts[i];
            }
            Array.Resize(ref hull, k - 1);
            return hull;
        }

        private static double Cross(PointF o, PointF a, PointF b)
        {
            return ((double)a.X - o.X) * ((double)b.Y - o.Y) - ((double)a.Y - o.Y) * ((double)b.X - o.X);
        }
    }

    public partial class PolylineF
    {
        /// <summary>
        /// Winkel (Bogenmass, wie LineF.Angle) des Segments beim Anteil fAnteil (0..1) der Gesamtlaenge.
        /// </summary>
        public double GetAngleAt(float fAnteil)
        {
            LineF seg = GetSegmentAtDistance(m_points, fAnteil * Length);
            return seg == null ? 0 : seg.Angle;
        }
    }
}
