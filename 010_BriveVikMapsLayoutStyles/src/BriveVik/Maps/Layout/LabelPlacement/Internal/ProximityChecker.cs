namespace BriveVik.Maps.Layout.LabelPlacement.Internal
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Geometry;
    using Drawing;
    using BriveVik.Drawing;

    /// <summary>
    /// Simple proximity checker engine. If there are less than 10 points we just keep points
    /// in a list and do a linear search. If there are more than 10 points we create an optimized
    /// search tree (<see cref="Geometry.M2DTree"/>). Points cannot be removed (but there aren't
    /// thousands of points so we can start again from scratch anytime).
    /// </summary>
    internal class ProximityChecker : IEnumerable<IPointF>
    {
        // threshold when it is faster to switch from linear search to quad tree search;
        private const int SwitchToTreeThreshold = 10;

        /// <summary>
        /// Holds the points while there are at most ten; it is set to null once the tree takes
        /// over, so exactly one of the two stores holds the points.
        /// </summary>
        private List<IPointF> pointsList = new List<IPointF>();
        private M2DTree pointsTree;

        /// <summary>
        /// Points are only ever added; the checker cannot remove a point.
        /// </summary>
        public void AddPoint(IPointF pt)
        {
            // already using quad tree?
            if (pointsTree != null)
            {
                pointsTree.insert(pt);
            }
            else
            {
                // did we just exceed the threshold?
                if (pointsList != null && pointsList.Count >= SwitchToTreeThreshold)
                {
                    // On the eleventh point the existing ten move into the tree and the list is
                    // dropped, so later searches use the tree only.
                    pointsTree = new M2DTree();
                    pointsTree.insertRange(pointsList);
                    this.pointsList = null;
                    pointsTree.insert(pt);
                }
                else
                {
                    // The list is only null after the switch to the tree, and that branch never
                    // reaches here, so this guard does not fire in the shown flow.
                    if (pointsList == null)
                        pointsList = new List<IPointF>();
                    pointsList.Add(pt);
                }
            }
        }

        /// <summary>
        /// The rectangle is minDistance wide and high and centred on the point, so "near" means
        /// within half the distance on each axis. For example, a distance of 4 gives a 4 by 4 box,
        /// reaching 2 units each way.
        /// </summary>
        static RectangleF CreateSearchRect(IPointF pt, float minDistance)
        {
            return RectangleF.CreateCenteredOn(new PointF(pt.X, pt.Y), minDistance, minDistance);
        }

        /// <summary>
        /// Both branches use the same square box, so the answer matches whether the points sit in
        /// the list or in the tree.
        /// </summary>
        public bool HasPointNear(IPointF pt, float distance)
        {
            if (pointsTree != null)
            {
                bool found = pointsTree.getPointsInRect(CreateSearchRect(pt, distance)).Any();
                return found;
            }
            if (pointsList == null)
                return false;

            // The list search builds the box around each stored point instead of around the query
            // point, but a centred square gives the same result either way round.
            bool foundOld = pointsList.Where(p => CreateSearchRect(p, distance).Contains(new PointF(pt.X, pt.Y))).Any();
            return foundOld;
        }


        #region IEnumerable<IPointF> Members

        IEnumerator<IPointF> IEnumerable<IPointF>.GetEnumerator()
        {
            IEnumerable<IPointF> allPoints;
            if (pointsTree != null)
                allPoints = pointsTree.Points;
            else if (pointsList != null)
                allPoints = pointsList;
            else
                allPoints = Enumerable.Empty<IPointF>();

            foreach (IPointF pt in allPoints)
                yield return pt;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<IPointF>)this).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Counts by walking the enumerator, so each call costs O(n).
        /// </summary>
        public int Count
        {
            get { return this.Count(); }
        }
    }
}
