/*
 * Tests two polygon sets for equality by their points alone, ignoring the order of points and of
 * sub-polygons. Equals sorts both full point lists with one shared point comparison and compares
 * them pair by pair, and GetHashCode combines point hashes with XOR so it does not depend on order
 * either.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    [Description("Comparer, der auf Deckungsgleichheit prüft, unabhängig von der Reihenfolge der Punkte und Teilpolygone")]
    public class PolyPolygonFCongruentEqualityComparer : IEqualityComparer<PolyPolygonF>
    {
        private static PolyPolygonFCongruentEqualityComparer s_instance = null;

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static PolyPolygonFCongruentEqualityComparer Instance
        {
            get
            {
                if ((PolyPolygonFCongruentEqualityComparer.s_instance == null))
                    PolyPolygonFCongruentEqualityComparer.s_instance = new PolyPolygonFCongruentEqualityComparer();
                return PolyPolygonFCongruentEqualityComparer.s_instance;
            }
        }
        public virtual bool Equals(PolyPolygonF p1, PolyPolygonF p2)
        {
            bool areEqual;
            // Two nulls are equal; one null against a non-null is not.
            if ((p1 == null))
            {
                if ((p2 != null))
                    areEqual = false;
                else
                    areEqual = true;
            }
            else
            {
                if ((p2 != null))
                {
                    // Different totals end the check before any sorting.
                    if ((p1.TotalPointCount != p2.TotalPointCount))
                        return false;
                    List<PointF> pts1 = new List<PointF>(p1.TotalPoints);
                    List<PointF> pts2 = new List<PointF>(p2.TotalPoints);
                    System.Comparison<PointF> Cmp = PolygonFCongruentEqualityComparer.CmpPoint;
                    // Both lists are sorted with the same comparison, so the pairwise check below
                    // does not depend on the order the points were stored in.
                    pts1.Sort(Cmp);
                    pts2.Sort(Cmp);
                    int i = 0;
                    if ((0 < System.Math.Min(pts1.Count, pts2.Count)))
                    {
                        do
                        {
                            PointF pt2 = pts2[i];
                            PointF pt1 = pts1[i];
                            if ((pt1 != pt2))
                                return false;
                            i = (i + 1);
                        }
                            while ((i < System.Math.Min(pts1.Count, pts2.Count)));
                    }
                    return true;
                }
                areEqual = false;
            }
            return areEqual;
        }
        public virtual int GetHashCode(PolyPolygonF p)
        {
            PointF[] pts;
            int hc = 0;
            pts = p.TotalPoints;
            int i = 0;
            if ((0 < pts.Length))
            {
                do
                {
                    PointF pt = pts[i];
                    // XOR ignores order but cancels pairs: points A, A, B hash the same as B
                    // alone.
                    hc = (hc ^ pt.GetHashCode());
                    i = (i + 1);
                }
                    while ((i < pts.Length));
            }
            return hc;
        }
    }
}
