/*
 * Treats two polygons as equal when they contain the same points, however they are ordered. Equals
 * sorts a copy of each point list and compares them pair by pair, and GetHashCode XORs the point
 * hashes, which is also order-independent.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Comparer, der auf Deckungsgleichheit prüft, unabhängig von der Reihenfolge der Punkte
    /// </summary>
    [System.ComponentModel.Description("Comparer, der auf Deckungsgleichheit prüft, unabhängig von der Reihenfolge der Punkte")]
    public class PolygonFCongruentEqualityComparer : IEqualityComparer<PolygonF>
    {
        /// <summary>
        /// Orders points by X, and by Y only when X ties: (1,5) sorts before (2,0), and (1,0) sorts
        /// before (1,5).
        /// </summary>
        internal static int CmpPoint(PointF pt1, PointF pt2)
        {
            int iCmp;
            iCmp = pt1.X.CompareTo(pt2.X); if (iCmp != 0) return iCmp;
            iCmp = pt1.Y.CompareTo(pt2.Y);
            return iCmp;
        }

        private static PolygonFCongruentEqualityComparer s_instance = null;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static PolygonFCongruentEqualityComparer Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new PolygonFCongruentEqualityComparer();
                return s_instance;
            }
        }

        #region IEqualityComparer<PolygonF> Members

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool Equals(PolygonF p1, PolygonF p2)
        {
            // Two nulls are equal, but a single null is unequal to any polygon (see the final
            // return false).
            if (p1 == null && p2 == null) return true;

            if (p1 != null && p2 != null)
            {
                if (p1.PointCount != p2.PointCount) return false;

                int i;
                List<PointF> ar1 = new List<PointF>(p1.Points);
                List<PointF> ar2 = new List<PointF>(p2.Points);

                Comparison<PointF> cmp = CmpPoint;
                // After both copies are sorted, {(1,2),(0,5)} and {(0,5),(1,2)} both become
                // (0,5),(1,2) and match.
                ar1.Sort(cmp);
                ar2.Sort(cmp);

                for (i = 0; i < Math.Min(ar1.Count, ar2.Count); i++)
                    if (ar1[i] != ar2[i]) return false;

                return true;
            }

            return false;
        }

        public virtual int GetHashCode(PolygonF p)
        {
            int i, iSum = 0;
            PointF[] pts = p.Points;
            for (i = 0; i < pts.Length; i++ )
            {
                PointF pt = pts[i];
                // XOR ignores order, so polygons that Equals accepts get the same hash; a point
                // that appears twice cancels itself out.
                iSum = iSum ^ pt.GetHashCode();
            }

            return iSum;
        }

        #endregion
    }//PolygonCongruentEqualityComparer
} //BriveVik.Geometry
