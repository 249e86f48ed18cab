/*
 * Stores tagged points in a two-dimensional k-d tree and answers rectangle and nearest-point
 * queries on it. The root compares X, its children Y, and so on, alternating by level. Each public
 * method starts a protected recursive helper at the shared root and flips the axis flag at every
 * level. The root node object lives as long as the tree. An empty tree is one whose root has no
 * point, and the queries check for that first because the helpers read the node's point without
 * checking.
 */
using System;
using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class C2DTree
    {
        protected long count;
        /// <summary>
        /// When true, removeAll also clears the point in every node it visits; the root's point is
        /// cleared either way.
        /// </summary>
        protected bool m_bAutoDeletePoints;

        protected PointTreeKnoten proot = new PointTreeKnoten();

        public C2DTree()
        {
            count = 0;
            m_bAutoDeletePoints = false;

            proot = new PointTreeKnoten();
        }

        public C2DTree(bool bAutoDeletePoints)
        {
            count = 0;
            m_bAutoDeletePoints = bAutoDeletePoints;

            proot = new PointTreeKnoten();
        }

        /// <summary>
        /// A point goes to links when its coordinate on the current axis is strictly smaller than
        /// the node's, otherwise to rechts, so equal coordinates go right and duplicates are kept.
        /// Example: with (5,5) at the root, (3,8) goes left since 3 &lt; 5; (4,2) then goes left at
        /// the root and, comparing Y at (3,8), left again since 2 &lt; 8.
        /// </summary>
        protected void insert(_CDmStdoDistTagedPoint p, PointTreeKnoten k, bool testX)
        {
            if (k.fpt == null)
            {
                k.fpt = p;
            }
            else if (testX && p.X < k.fpt.X || !testX && p.Y < k.fpt.Y)
            {
                if (k.links == null)
                {
                    k.links = new PointTreeKnoten();
                }
                insert(p, k.links, !testX);
            }
            else
            {
                if (k.rechts == null)
                {
                    k.rechts = new PointTreeKnoten();
                }
                insert(p, k.rechts, !testX);
            }
        }

        public void insert(_CDmStdoDistTagedPoint p)
        {
            insert(p, proot, true);
            // The count grows with each insert; removeAll resets it.
            count++;
        }

        /// <summary>
        /// Adds k's point when r contains it, then prunes. links holds only coordinates strictly
        /// below the node's, so it is searched only when r's near edge lies below that coordinate.
        /// rechts holds equal or greater ones, so it is searched only when r's far edge lies above
        /// it. Every child has fpt set because insert fills a node right after creating it.
        /// </summary>
        protected void getPointsInRect(
            RectangleF r,
            PointTreeKnoten k, bool testX, List<_CDmStdoDistTagedPoint> v)
        {
            if (r.Contains(k.fpt.pt))
            {
                v.Add(k.fpt);
            }

            if (k.links != null)
            {
                if (testX && r.Left < k.fpt.X || !testX && r.Top < k.fpt.Y)
                {
                    getPointsInRect(r, k.links, !testX, v);
                }
            }

            if (k.rechts != null)
            {
                if (testX && r.Right > k.fpt.X || !testX && r.Bottom > k.fpt.Y)
                {
                    getPointsInRect(r, k.rechts, !testX, v);
                }
            }
        }

        public List<_CDmStdoDistTagedPoint> getPointsInRect(RectangleF r)
        {
            // Returns a fresh list; the overload below appends to the caller's list without
            // clearing it.
            List<_CDmStdoDistTagedPoint> v = new List<_CDmStdoDistTagedPoint>();
            getPointsInRect(r, v);
            return v;
        }
        public void getPointsInRect(RectangleF r, List<_CDmStdoDistTagedPoint> pointsInRect)
        {
            // The pruning treats Left/Top as lower bounds and Right/Bottom as upper ones, so the
            // edges must be ordered; the assert checks this.
            r.Normalize();
            TraceHelper.Assert(r.Left <= r.Right && r.Top <= r.Bottom, false);
            if (proot.fpt != null)
            {
                getPointsInRect(r, proot, true, pointsInRect);
            }
        }

        /// <summary>
        /// Pre-order walk: the node first, then the whole links subtree, then rechts.
        /// </summary>
        protected void getPoints(PointTreeKnoten k, List<_CDmStdoDistTagedPoint> v)
        {
            v.Add(k.fpt);
            if (k.links != null)
            {
                getPoints(k.links, v);
            }
            if (k.rechts != null)
            {
                getPoints(k.rechts, v);
            }
        }

        public List<_CDmStdoDistTagedPoint> getPoints()
        {
            List<_CDmStdoDistTagedPoint> v = new List<_CDmStdoDistTagedPoint>();

            if (proot.fpt != null)
            {
                getPoints(proot, v);
            }

            return v;
        }
        public int size() { return (int)count; }

        /// <summary>
        /// Detaches every child below k, depth first, so the whole subtree is dropped from the
        /// tree.
        /// </summary>
        protected void removeAll(PointTreeKnoten k)
        {
            if (k.links != null)
            {
                removeAll(k.links);
                k.links = null;
                k.links = null;
            }

            if (k.rechts != null)
            {
                removeAll(k.rechts);
                k.rechts = null;
                k.rechts = null;
            }

            if (true == m_bAutoDeletePoints && k.fpt != null)
            {
                k.fpt = null;
            }
        }

        public void removeAll()
        {
            removeAll(proot);
            proot.fpt = null;
            count = 0;
        }

        /// <summary>
        /// Squared distance; getNearest compares squared values throughout, so no square root is
        /// needed.
        /// </summary>
        private double SimpleDistanzPtPtr(PointF pt1, PointF pt2)
        {
            return ((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }

        /// <summary>
        /// dBest carries the best squared distance in and out, and the method returns the point
        /// that last lowered it here, or null if none did. It searches the query's side first and
        /// the far side only while the splitting line is nearer than the best. Example: at (4,1) on
        /// X with query (3,5), the node gives 1 + 16 = 17, the left side goes first since 3 &lt; 4,
        /// and the right side follows only if the best then exceeds 1.
        /// </summary>
        protected _CDmStdoDistTagedPoint getNearest(
           PointF fpt,
            PointTreeKnoten k, bool testX, ref double dBest)
        {

            _CDmStdoDistTagedPoint best = null;
            _CDmStdoDistTagedPoint temp;

            double dChild = dBest;
            double dSelf = SimpleDistanzPtPtr(fpt, k.fpt.pt);
            if (dSelf < dBest)
            {
                dBest = dSelf;
                best = k.fpt;
            }

            float kp, p;
            kp = (testX) ? k.fpt.X : k.fpt.Y;
            p = (testX) ? fpt.X : fpt.Y;

            double mBest = Math.Abs(p - kp);
            mBest *= mBest;

            dChild = dBest;

            if (k.links != null && p < kp)
            {
                temp = getNearest(fpt, k.links, !testX, ref dChild);
            }
            else if (k.rechts != null && p >= kp)
            {
                temp = getNearest(fpt, k.rechts, !testX, ref dChild);
            }
            else
            {
                temp = null;
            }
            if (dChild < dBest)
            {
                dBest = dChild;
                best = temp;
            }

            // dChild equals dBest here because the recursive call can only lower it; a splitting
            // line closer than that may hide a nearer point on the far side.
            if (mBest < dChild)
            {
                dChild = dBest;
                if (k.rechts != null && p < kp)
                {
                    temp = getNearest(fpt, k.rechts, !testX, ref dChild);
                }
                else if (k.links != null && p >= kp)
                {
                    temp = getNearest(fpt, k.links, !testX, ref dChild);
                }

                if (dChild < dBest)
                {
                    dBest = dChild;
                    best = temp;
                }
            }
            return best;
        }

        public _CDmStdoDistTagedPoint getNearest(PointF fpt)
        {
            // Starting at double.MaxValue lets the root's point become the first candidate.
            double bestSq = double.MaxValue;

            if (proot.fpt == null)
            {
                return null;
            }

            return getNearest(fpt, proot, true, ref bestSq);
        }
    }

    /// <summary>
    /// A tree node. fpt is null only in the empty root, for example after removeAll.
    /// </summary>
    public class PointTreeKnoten
    {
        public _CDmStdoDistTagedPoint fpt;
        /// <summary>
        /// Child for points whose coordinate on this node's axis is strictly smaller than fpt's.
        /// </summary>
        public PointTreeKnoten links;
        /// <summary>
        /// Child for points whose coordinate on this node's axis is equal to or greater than fpt's.
        /// </summary>
        public PointTreeKnoten rechts;

        public PointTreeKnoten()
        {
            links = null;
            rechts = null;
        }
    }
}
