using System;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public partial class PolyPolygonF
    {
        /// <summary>
        /// PolyPolygon aus dem Rechteck.
        /// </summary>
        public static implicit operator PolyPolygonF(RectangleF rect)
        {
            return new PolyPolygonF(rect);
        }

        /// <summary>
        /// Schnitt der Flaeche mit dem Rechteck.
        /// </summary>
        public static PolyPolygonF operator &(PolyPolygonF pp, RectangleF rect)
        {
            return Intersection(pp, rect);
        }

        /// <summary>
        /// Alle Ringe mit Zwischenpunkten, Kanten hoechstens segmentLength lang (siehe
        /// <see cref="PolygonF.Partition"/>).
        /// </summary>
        public PolyPolygonF Partition(float segmentLength)
        {
            var parts = new System.Collections.Generic.List<PolygonF>();
            try
            {
                for (int i = 0; i < PolygonCount; i++)
                    parts.Add(GetPolygon(i).Partition(segmentLength));
                return new PolyPolygonF(parts);
            }
            finally
            {
                foreach (PolygonF p in parts)
                    p.Dispose();
            }
        }

        /// <summary>
        /// Ob beide Flaechen mindestens einen Umrisspunkt gemeinsam haben (gleiche Koordinaten),
        /// z.B. Nachbargebiete mit gemeinsamer Grenze.
        /// </summary>
        public bool HasCommonOutlinePoint(PolyPolygonF other)
        {
            if (other == null || IsEmpty || other.IsEmpty)
                return false;
            // Touching boxes count: neighbours may only share their border.
            RectangleF a = BoundingBox, b = other.BoundingBox;
            if (a.Right < b.Left || b.Right < a.Left || a.Bottom < b.Top || b.Bottom < a.Top)
                return false;
            var points = new System.Collections.Generic.HashSet<PointF>(TotalPoints);
            return other.TotalPoints.Any(points.Contains);
        }

        /// <summary>
        /// Alle Ringe als ein einziges Polygon: jeder weitere Ring wird ueber eine Bruecke ohne
        /// Breite (hin und zurueck) an den ersten Punkt des ersten Rings gehaengt, so bleiben
        /// Loecher bei alternierender Fuellung Loecher.
        /// </summary>
        public PolygonF ConnectedPolygon
        {
            get
            {
                var points = new System.Collections.Generic.List<PointF>();
                PointF? anchor = null;
                for (int i = 0; i < PolygonCount; i++)
                {
                    PointF[] ring = GetPolygon(i).Points;
                    if (ring == null || ring.Length == 0)
                        continue;
                    points.AddRange(ring);
                    points.Add(ring[0]);
                    if (anchor == null)
                        anchor = ring[0];
                    else
                        points.Add(anchor.Value);
                }
                return new PolygonF(points.ToArray());
            }
        }

        /// <summary>
        /// Ein zentraler Punkt: der Schwerpunkt, wenn er in der Flaeche liegt, sonst ein sicher innen liegender Punkt.
        /// </summary>
        public PointF CentralPoint
        {
            get
            {
                if (IsEmpty) return PointF.Empty;
                PointF c = Centroid;
                if (Contains(c)) return c;
                PointF inner = InnerPoint;
                return inner.IsEmpty ? c : inner;
            }
        }

        /// <summary>
        /// Abstand des Punktes zur Flaeche: 0, wenn er darin liegt, sonst der Abstand zum Rand.
        /// </summary>
        public double GetDistanceTo(PointF pt)
        {
            if (IsEmpty) return double.MaxValue;
            if (Contains(pt)) return 0;
            return GetDistanceToBorder(pt);
        }

        /// <summary>
        /// Beruehrt oder ueberlappt die Flaeche das Rechteck?
        /// </summary>
        public bool Touches(RectangleF rect)
        {
            if (IsEmpty) return false;
            if (!TouchesBounds(BoundingBox, rect)) return false;
            PointF[] corners = new PolygonF(rect).Points;
            foreach (PointF c in corners)
                if (Contains(c)) return true;
            foreach (PolygonF p in m_polygons)
            {
                PointF[] pts = p.Points;
                for (int i = 0; i < pts.Length; i++)
                {
                    PointF a = pts[i];
                    if (a.X >= rect.Left && a.X <= rect.Right && a.Y >= rect.Top && a.Y <= rect.Bottom) return true;
                    LineF edge = new LineF(a, pts[(i + 1) % pts.Length]);
                    for (int j = 0; j < corners.Length; j++)
                        if (edge.Intersects(new LineF(corners[j], corners[(j + 1) % corners.Length]))) return true;
                }
            }
            return false;
        }
    }
}
