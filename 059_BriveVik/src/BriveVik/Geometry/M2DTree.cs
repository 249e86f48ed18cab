/*
 * Stores points in a two-dimensional k-d tree whose levels alternate between splitting on X and on
 * Y, starting with X at the root. A point whose coordinate on the node's axis is smaller goes to
 * links, an equal or larger one to rechts, and the range query and nearest search prune branches
 * by that rule. The root node always exists and counts as empty while its Point is null, which the
 * queries check before descending. insertRange builds a balanced tree only on an empty tree,
 * otherwise it inserts point by point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public class M2DTree : IDisposable
    {
        public M2DTree()
        {
            count = 0;
            root = new MPointTreeKnoten();
        }
        /// <summary>
        /// Returns the points in pre-order: each node before its links subtree, then its rechts
        /// subtree.
        /// </summary>
        public IEnumerable<IPointF> Points
        {
            get
            {
                MFPointArray v = new MFPointArray();
                v.Capacity = 100;
                MPointTreeKnoten k = root;
                if (k.Point != null)
                    getPoints(k, v);
                return v;
            }
        }
        public int Size
        {
            get { return count; }
        }
        /// <summary>
        /// removeAll detaches every child node and empties the root, so the same root object is
        /// reused afterwards.
        /// </summary>
        public void Clear()
        {
            removeAll(root);
            count = 0;
        }
        /// <summary>
        /// Returns null when the tree is empty; dBest starts at double.MaxValue so the root always
        /// becomes the first candidate.
        /// </summary>
        public IPointF GetNearest(IPointF fpt)
        {
            if (root.Point == null)
                return null;
            double dBest = double.MaxValue;
            return getNearest(fpt, root, true, ref dBest);
        }
        public IEnumerable<IPointF> getPointsInRect(RectangleF r)
        {
            MFPointArray v = new MFPointArray();
            v.Capacity = 100;
            MPointTreeKnoten k = root;
            if (k.Point != null)
                getPointsInRect(r, k, true, v);
            return v;
        }
        public void insert(IPointF fpt)
        {
            insert(fpt, root, true);
            count++;
        }
        public void insertRange(IEnumerable<IPointF> fpts)
        {
            // When points already exist the balanced build can't be used, because insertBalanced
            // requires an empty node, so points are added one by one.
            if (count > 0)
            {
                foreach (IPointF fpt in fpts)
                {
                    insert(fpt);
                }
                return;
            }
            // ToArray yields a separate array, which insertBalanced then sorts in place without
            // reordering the caller's sequence.
            var ptsarray = fpts.ToArray();
            if (ptsarray.Length > 0)
                insertBalanced(ptsarray, 0, ptsarray.Length - 1, root, true);
            count = ptsarray.Length;
        }
        private void insert(IPointF p, MPointTreeKnoten k, bool testX)
        {
            // An empty node takes the point directly; child nodes are created just before
            // recursing into them, so the descent always ends at an empty node.
            if ((k.Point == null))
            {
                k.Point = p;
            }
            else if (
                testX
                ? (p.X < k.Point.X)
                : (p.Y < k.Point.Y))
            {
                // Only strictly smaller coordinates reach this branch; equal ones go to rechts,
                // the rule the searches rely on when pruning.
                if ((k.links == null))
                {
                    k.links = new MPointTreeKnoten();
                }
                insert(p, k.links, !testX);
            }
            else
            {
                if ((k.rechts == null))
                {
                    k.rechts = new MPointTreeKnoten();
                }
                insert(p, k.rechts, !testX);
            }
        }
        /// <summary>
        /// Here length is the last index, inclusive, not a count. The slice is sorted on the
        /// current axis and its middle element, moved down to the first of any points equal to it
        /// on that axis, becomes this node. For example, with distinct values, start 0 and
        /// length 4, n is 5 and l is 2, so the left part is 0..1 and the right part is 3..4.
        /// </summary>
        private void insertBalanced(IPointF[] fpts, int start, int length, MPointTreeKnoten k, bool testX)
        {
            MPointTreeKnoten a;
            MPointTreeKnoten b;
            int l;
            int n;
            InsertBalancedComparer cmp;
            if ((k == null))
            {
                throw (new ArgumentNullException());
            }
            // The target node must be completely empty, since its Point and both children are
            // about to be set.
            if (!((k.Point == null)
                        && ((k.links == null)
                        && (k.rechts == null))))
            {
                throw (new ArgumentException("Der MPointTreeKnoten muss leer sein."));
            }
            cmp = new InsertBalancedComparer();
            cmp.TestX = testX;
            n = ((length - start) + 1);
            if ((n > 1))
            {
                System.Array.Sort(fpts, start, n, cmp);
            }
            l = (((start + length) / 2));
            // Moving l down to the first equal point keeps every point equal to the node's
            // coordinate in the right part, matching insert's rule that ties go to rechts.
            while ((l > start) && (cmp.Compare(fpts[l - 1], fpts[l]) == 0))
            {
                l--;
            }
            insert(fpts[l], k, testX);
            if ((l > start))
            {
                a = new MPointTreeKnoten();
                k.links = a;
                insertBalanced(fpts, start, (l - 1), a, !testX);
            }
            if ((l < length))
            {
                b = new MPointTreeKnoten();
                k.rechts = b;
                insertBalanced(fpts, (l + 1), length, b, !testX);
            }
        }
        private void getPointsInRect(RectangleF r, MPointTreeKnoten k, bool testX, MFPointArray v)
        {
            if ((r.Contains(k.Point.X, k.Point.Y)))
            {
                v.Add(k.Point);
            }
            // The links subtree holds only smaller coordinates on this axis, so it can hold a hit
            // only when the rectangle's left or top edge lies below the node's coordinate; rechts
            // is searched only when the right or bottom edge lies above it.
            if ((k.links != null))
            {
                if (testX
                    ? (r.Left < k.Point.X)
                    : (r.Top < k.Point.Y))
                {
                    getPointsInRect(r, k.links, testX ? false : true, v);
                }
            }
            if ((k.rechts != null))
            {
                if (testX
                    ? (r.Right > k.Point.X)
                    : (r.Bottom > k.Point.Y))
                {
                    getPointsInRect(r, k.rechts, testX ? false : true, v);
                }
            }
        }
        private void getPoints(MPointTreeKnoten k, MFPointArray v)
        {
            v.Add(k.Point);
            MPointTreeKnoten a = k.links;
            if ((a != null))
            {
            getPoints(a, v);
            }
            MPointTreeKnoten c = k.rechts;
            if ((c != null))
            {
            getPoints(c, v);
            }
        }
        /// <summary>
        /// Detaches children bottom-up and clears the point, leaving k as an empty node that can be
        /// filled again.
        /// </summary>
        private void removeAll(MPointTreeKnoten k)
        {
            MPointTreeKnoten a = k.links;
            if ((a != null))
            {
                removeAll(a);
                k.links = null;
            }
            MPointTreeKnoten b = k.rechts;
            if ((b != null))
            {
                removeAll(b);
                k.rechts = null;
            }
            k.Point = null;
        }
        /// <summary>
        /// dBest carries the smallest squared distance found so far and is lowered in place; the
        /// method returns the point that lowered it within this subtree, or null if nothing here
        /// beat the incoming value.
        /// </summary>
        private IPointF getNearest(IPointF fpt, MPointTreeKnoten k, bool testX, ref double dBest)
        {
            double d, dTemp;
            float u, v;
            IPointF rtpTemp, fptBest;
            double dBestTemp;
            double dxBest;
            double dyBest;
            fptBest = null;
            rtpTemp = null;
            dxBest = ((double)fpt.X - k.Point.X);
            dyBest = ((double)fpt.Y - k.Point.Y);
            dTemp = (dyBest * dyBest + dxBest * dxBest);
            if ((dTemp < dBest))
            {
                dBest = dTemp;
                fptBest = k.Point;
            }
            if ((testX))
            {
                v = k.Point.X;
                u = fpt.X;
            }
            else
            {
                v = k.Point.Y;
                u = fpt.Y;
            }

            // Need to search the second branch (on the other side of the cut line)
            // if distance to cut < global distance.
            d = Math.Abs((double)u - v);
            // d is squared like dBest so the two compare directly; with fpt (0,0) and node (3,4)
            // split on X, dTemp is 25 and d is 9, so the far side is still searched unless a point
            // closer than squared distance 9 was found.
            d = (d * d);

            // The near branch works on a copy so its result can be compared with dBest and its
            // returned point accepted only if it is closer.
            dBestTemp = dBest;
            // The near side is searched first. When u equals v, the right branch is taken first,
            // since ties go right.
            if ((k.links != null) && (u < v))
            {
                rtpTemp = getNearest(fpt, k.links, !testX, ref dBestTemp);
            }
            else if ((k.rechts != null) && (u >= v))
            {
                rtpTemp = getNearest(fpt, k.rechts, !testX, ref dBestTemp);
            }
            if ((dBestTemp < dBest))
            {
                dBest = dBestTemp;
                fptBest = rtpTemp;
            }
            if ((d < dBestTemp))
            {
                // Restarts from the updated best, so the far side must beat the closest point
                // found on either side so far.
                dBestTemp = dBest;
                if ((k.rechts != null) && (u < v))
                {
                    rtpTemp = getNearest(fpt, k.rechts, !testX, ref dBestTemp);
                }
                else if ((k.links != null) && (u >= v))
                {
                    rtpTemp = getNearest(fpt, k.links, !testX, ref dBestTemp);
                }

                if ((dBestTemp < dBest))
                {
                    dBest = dBestTemp;
                    fptBest = rtpTemp;
                }
            }
            return fptBest;
        }
        private MPointTreeKnoten root;
        private int count;

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.removeAll(this.root);
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion
    }

    /// <summary>
    /// Tree node; links holds points smaller on the node's axis, rechts those equal or larger, and
    /// Point is null only in an empty root.
    /// </summary>
    internal class MPointTreeKnoten
    {
        public IPointF Point;
        public MPointTreeKnoten links;
        public MPointTreeKnoten rechts;

        public MPointTreeKnoten()
        {
            this.Point = null;
            this.links = null;
            this.rechts = null;
        }

    }

    /// <summary>
    /// List returned by the queries; Clone makes a new list with the same elements in the same
    /// order.
    /// </summary>
    internal class MFPointArray : List<IPointF>
    {

        public MFPointArray(MFPointArray a)
        {
            this.AddRange(a);

        }

        public MFPointArray()
        {

        }

        public object Clone()
        {
            return new MFPointArray(this);
        }
    }

    /// <summary>
    /// Orders points by X when TestX is set, else by Y, ignoring the other coordinate, so points
    /// sharing that coordinate compare as equal.
    /// </summary>
    internal class InsertBalancedComparer : IComparer<IPointF>
    {

        public bool TestX;

        public virtual int Compare(IPointF a, IPointF b)
        {
            float d;
            float f;
            if ((this.TestX))
            {
                f = a.X;
            }
            else
            {
                f = a.Y;
            }
            if ((this.TestX))
            {
                d = b.X;
            }
            else
            {
                d = b.Y;
            }
            return ((f == d))
                        ? 0
                        : ((f < d))
                            ? -1
                            : 1;
        }
    }
}
