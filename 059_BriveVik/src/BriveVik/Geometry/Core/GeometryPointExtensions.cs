using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Punktbezogene Abfragen auf Polygonen, die von den Masken-Providern benutzt werden.
    /// </summary>
    public static class GeometryPointExtensions
    {
        /// <summary>
        /// Liegen die Punkte in der Flaeche? Liefert je Punkt ein Flag (gleiche Reihenfolge wie pts).
        /// </summary>
        public static bool[] Contains(this PolyPolygonF pp, PointF[] pts)
        {
            var ret = new bool[pts.Length];
            for (int i = 0; i < pts.Length; ++i)
            {
                ret[i] = pp.Contains(pts[i]);
            }
            return ret;
        }

        /// <summary>
        /// Punkte auf dem Umriss im Abstand fAbstand (entlang des Linienzugs gemessen), beginnend mit dem
        /// ersten Stuetzpunkt. Ein Polygon wird geschlossen durchlaufen, eine PolylineF offen; deren
        /// Endpunkt wird immer mitgeliefert.
        /// </summary>
        public static IEnumerable<PointF> EnumOutlinePoints(this PolygonF p, float fAbstand)
        {
            PointF[] pts = p.Points;
            if (pts == null || pts.Length == 0)
            {
                yield break;
            }
            yield return pts[0];
            if (pts.Length == 1 || fAbstand <= 0)
            {
                yield break;
            }

            bool geschlossen = !(p is PolylineF);
            int nKanten = geschlossen ? pts.Length : pts.Length - 1;
            // Reststrecke bis zum naechsten auszugebenden Punkt
            double rest = fAbstand;
            for (int i = 0; i < nKanten; ++i)
            {
                PointF a = pts[i];
                PointF b = pts[(i + 1) % pts.Length];
                double dx = b.X - a.X;
                double dy = b.Y - a.Y;
                double len = Math.Sqrt(dx * dx + dy * dy);
                double pos = rest;
                while (pos <= len)
                {
                    double t = pos / len;
                    yield return new PointF((float)(a.X + dx * t), (float)(a.Y + dy * t));
                    pos += fAbstand;
                }
                rest = pos - len;
            }

            if (!geschlossen && rest < fAbstand)
            {
                // Endpunkt der offenen Linie, sofern er nicht gerade eben ausgegeben wurde
                yield return pts[pts.Length - 1];
            }
        }
    }
}
