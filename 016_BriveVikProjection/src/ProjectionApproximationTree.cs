/*
 * Speeds up a Projection by answering Transform from a lazily built quadtree over source
 * coordinates. Each node projects its four corners and centre exactly. If bilinear interpolation
 * of the corners lands within MaxError of the exact centre, later points in that node are
 * interpolated instead of projected. Otherwise the node splits into quadrant children on demand,
 * down to MaxDepth. The first point sizes the root square, and points outside it grow the tree
 * upward by doubling. Changing Projection, MaxError or MaxDepth discards the tree, and failures
 * yield ErrorResult.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Projection
{
    public class ProjectionApproximationTree
    {
        /// <summary>
        /// Returned for points in a node where a corner projection came back equal to this value,
        /// and whenever Transform catches an exception.
        /// </summary>
        public PointF ErrorResult { get; set; } = PointF.Empty;

        private Projection projection;
        /// <summary>
        /// A meter tolerance set before any root exists; HandleFirstPoint converts it once the
        /// first point supplies a location.
        /// </summary>
        private double? _pendingMeterError;
        private RectangleF _rootSourceBounds;
        private Node RootNode;

        /// <summary>
        /// Tolerance in destination units, compared with the distance between the interpolated and
        /// the exact centre of a node.
        /// </summary>
        private double _maxError = 1;
        private int _maxDepth = 20;
        /// <summary>
        /// Counters that are only incremented: gespart per interpolated answer, abfragen per call
        /// reaching HandleTransform, overhead per corner projection in ValidateNode.
        /// </summary>
        private int gespart;
        private int abfragen;
        private int overhead;

        public ProjectionApproximationTree(Projection projection)
        {
            if (projection == null)
            {
                throw new ArgumentNullException(nameof(projection));
            }

            Projection = projection;
        }

        public Projection Projection
        {
            get { return projection; }
            private set
            {
                projection = value;
                // Nodes hold results of the old projection, so the tree must be rebuilt.
                Reset();
            }
        }
        public double MaxError
        {
            get { return _maxError; }
            set
            {
                if (value <= 0)
                {
                    throw new InvalidOperationException("MaxError muss größer 0 sein.");
                }
                _maxError = value;
                Reset();
            }
        }
        /// <summary>
        /// Converts meters to destination units at a reference location; with no tree there is no
        /// location yet, so the value is deferred. Otherwise the root centre is used, and the
        /// MaxError assignment discards the tree.
        /// </summary>
        public void SetMaxErrorMeter(double m)
        {
            if (RootNode == null)
            {
                _pendingMeterError = m;
                return;
            }
            SetMaxErrorMeter(m, RootNode.Split);
        }
        private void SetMaxErrorMeter(double m, PointF pt)
        {
            var t1 = Projection.Transform(pt);
            // Example: at 0.00001 destination units per meter on average and m = 2, MaxError
            // becomes 0.00002.
            var conversion = DistanceCalculation.GetCoordinatesPerMeter(t1, Projection.Destination);

            MaxError = conversion.Average * m;
            
        }


        public int MaxDepth
        {
            get { return _maxDepth; }
            set
            {
                _maxDepth = value;
                Reset();
            }
        }
        public RectangleF RootSourceBounds
        {
            get { return _rootSourceBounds; }
            private set { _rootSourceBounds = value; }
        }

        public PointF Transform(PointF pt)
        {
            // Each PrependNode doubles the root's side toward pt, so a distant point needs several
            // passes; the old root survives as one quadrant.
            while ((RootNode != null) && (!RootSourceBounds.Contains(pt)))
            {
                RootNode = PrependNode(pt, RootNode);
                RootSourceBounds = RootNode.Bounds;
            }

            try
            {
                // The root is missing on first use and after any Reset; if sizing throws, RootNode
                // stays null and the next call retries.
                if (RootNode == null)
                {
                    HandleFirstPoint(pt);
                }

                if (RootNode == null)
                {
                    throw new InvalidOperationException();
                }
                abfragen++;
                var result = HandleTransform(RootNode, 0, pt);
                return result;
            }
            catch (Exception)
            {
                // This includes the exception from initial sizing when no tested width passes.
                return ErrorResult;
            }
        }

        private void Reset()
        {
            RootNode = null;
        }

        /// <summary>
        /// Tests single nodes centred on pt, starting at 100000 meters in source units. It
        /// multiplies by 5 while the test passes or divides by 5 while it fails, stopping at the
        /// first flip or after 20 steps. Example: w fails, w/5 fails, w/25 passes; the loop breaks
        /// at c = w/25 and w/5 is returned.
        /// </summary>
        private float DetectInitialGridWith(PointF pt)
        {
            var _ = DistanceCalculation.GetCoordinatesPerMeter(pt, Projection.Source);
            float initialWith = 100000 * ((float)_.Average);
            bool initialOk = IsGridWithOk(pt, initialWith);
            float c = initialWith;
            float lastOkValue = 0;
            if (initialOk)
            {
                lastOkValue = c;
            }

            for (int i = 0; i < 20; i++)
            {
                if (initialOk)
                {
                    c = c * 5;
                }
                else
                {
                    c = c / 5;
                }

                bool b = IsGridWithOk(pt, c);
                if (b)
                {
                    lastOkValue = c;
                }
                if (b != initialOk)
                {
                    break;
                }
            }

            if (lastOkValue == 0)
            {
                throw new InvalidOperationException("Eine Approximation ist in dieser Konstellation nicht möglich.");
            }

            c = c * 5;
            return c;
        }

        /// <summary>
        /// Builds a throwaway node, costing five exact projections, and reports whether it passes
        /// the MaxError test.
        /// </summary>
        private bool IsGridWithOk(PointF pt, float gridWidth)
        {
            Node n = new Node();
            n.Bounds = new RectangleF(pt.X - gridWidth / 2, pt.Y - gridWidth / 2, gridWidth, gridWidth);
            n.Split = pt;
            ValidateNode(n);
            return n.UseApproximation;
        }

        /// <summary>
        /// The pending tolerance is applied at pt before sizing, because DetectInitialGridWith
        /// tests widths against MaxError.
        /// </summary>
        private void HandleFirstPoint(PointF pt)
        {
            if (_pendingMeterError != null)
            {
                SetMaxErrorMeter(_pendingMeterError.Value, pt);
            }
            _pendingMeterError = null;

            float w = DetectInitialGridWith(pt);

            RootSourceBounds = new RectangleF(pt.X - w / 2, pt.Y - w / 2, w, w);
            RootNode = new Node();
            RootNode.Bounds = RootSourceBounds;
            RootNode.Split = RootSourceBounds.Center;

            if (_pendingMeterError != null)
            {
                SetMaxErrorMeter(_pendingMeterError.Value, RootNode.Split);
            }
            _pendingMeterError = null;
        }

        /// <summary>
        /// Builds a parent twice the size of currentRoot, extended left or upward only when pt lies
        /// on that side. Example: root (0,0,10,10) and pt (-3,5) give parent (-10,0,20,20), Split
        /// (0,10) and idx 1.
        /// </summary>
        private Node PrependNode(PointF pt, Node currentRoot)
        {
            Node n = new Node();
            var rect = currentRoot.Bounds;
            int idx = 0;
            rect.Width *= 2;
            rect.Height *= 2;

            if (pt.X < rect.Left)
            {
                rect.Offset(-currentRoot.Bounds.Width, 0);
                idx++;
            }

            if (pt.Y < rect.Top)
            {
                rect.Offset(0, -currentRoot.Bounds.Height);
                idx += 2;
            }

            n.Bounds = rect;
            n.Split = rect.Center;

            n.Subnodes[idx] = currentRoot;
            // idx must equal the quadrant GetSubNodeIndex picks for currentRoot's centre, or later
            // lookups would miss the old subtree.
            TraceHelper.Assert(GetSubNodeIndex(n, currentRoot.Split) == idx, false);

            return n;
        }

        /// <summary>
        /// Validates each node on first visit and returns either the first passing node's
        /// interpolation or ErrorResult for a node with a failed corner.
        /// </summary>
        private PointF HandleTransform(Node currentNode, int currentDepth, PointF pt)
        {
            ValidateNode(currentNode);

            if (currentNode.ProjectionError)
            {
                return ErrorResult;
            }

            if (currentNode.UseApproximation)
            {
                var result = GetApproxValue(currentNode, pt);
                gespart++;
                return result;
            }

            var subNodeIndex = GetSubNodeIndex(currentNode, pt);
            var sn = currentNode.Subnodes[subNodeIndex];
            if (sn == null)
            {
                // At the depth limit no child is stored, so such points are projected exactly on
                // every call.
                if (currentDepth >= MaxDepth)
                {
                    TraceHelper.Assert(false, "Baum ist ineffizient, da die Tiefe zu groß ist.", false);
                    return Projection.Transform(pt, ErrorResult, false);
                }

                sn = new Node();
                sn.Bounds = GetInnerBounds(currentNode.Bounds, subNodeIndex);
                sn.Split = sn.Bounds.Center;
                currentNode.Subnodes[subNodeIndex] = sn;
            }

            return HandleTransform(sn, currentDepth + 1, pt);
        }

        /// <summary>
        /// Bit 1 means greater X and bit 2 greater Y; points exactly on Split take the lower index.
        /// Example: Split (50,50) and pt (60,40) give 1.
        /// </summary>
        private int GetSubNodeIndex(Node currentNode, PointF pt)
        {
            int idx = 0;
            if (pt.X > currentNode.Split.X)
            {
                idx++;
            }
            if (pt.Y > currentNode.Split.Y)
            {
                idx += 2;
            }
            return idx;
        }

        /// <summary>
        /// Uses the same index layout as GetSubNodeIndex; outer (0,0,100,100) with index 3 gives
        /// (50,50,50,50).
        /// </summary>
        private RectangleF GetInnerBounds(RectangleF outerBounds, int nodeIndex)
        {
            RectangleF rect = new RectangleF(outerBounds.Left, outerBounds.Top, outerBounds.Width / 2, outerBounds.Height / 2);
            if (nodeIndex % 2 == 1)
            {
                rect.Offset(outerBounds.Width / 2, 0);
            }

            if (nodeIndex >= 2)
            {
                rect.Offset(0, outerBounds.Height / 2);
            }
            return rect;
        }

        private static float GetDistance(PointF pt1, PointF pt2)
        {
            var x = ((double)pt1.X) - ((double)pt2.X);
            var y = ((double)pt1.Y) - ((double)pt2.Y);
            var result = Math.Sqrt((x * x) + (y * y));
            return (float)result;
        }

        /// <summary>
        /// Runs once per node and accepts it when interpolating the projected corners at the centre
        /// stays under MaxError.
        /// </summary>
        private void ValidateNode(Node node)
        {
            if (node.UseApproximationValid)
            {
                return;
            }

            PointF[] cornerPoints = new PointF[5];

            for (int i = 0; i < 4; i++)
            {
                cornerPoints[i] = Projection.Transform(GetCorner(node.Bounds, i), ErrorResult, false);
                node.ProjectionError |= (cornerPoints[i] == ErrorResult);

                overhead++;
            }

            cornerPoints[4] = Projection.Transform(node.Bounds.Center);

            node.TransformedCorners = cornerPoints;
            // Must be set before GetApproxValue, which throws on unvalidated nodes.
            node.UseApproximationValid = true;

            // At the centre u = v = 0.5, every weight is 0.25, and the estimate is the mean of the
            // four projected corners.
            PointF approxValue = GetApproxValue(node, node.Bounds.Center);
            node.UseApproximation = (GetDistance(approxValue, cornerPoints[4]) < MaxError);
        }

        /// <summary>
        /// Corners run around the rectangle in the same order GetWeight uses, which differs from
        /// the quadrant order.
        /// </summary>
        private PointF GetCorner(RectangleF bounds, int idx)
        {
            switch (idx)
            {
                case 0: return bounds.TopLeft;
                case 1: return bounds.TopRight();
                case 2: return bounds.GetBottomRight();
                case 3: return bounds.BottomLeft();
                default: throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Bilinear weight of corner idx at relative position (u,v); each corner weighs 1 at
        /// itself, and the four weights sum to 1.
        /// </summary>
        private static double GetWeight(int idx, double u, double v)
        {
            double U = 1 - u;
            double V = 1 - v;

            switch (idx)
            {
                case 0: return U * V;
                case 1: return u * V;
                case 2: return u * v;
                case 3: return U * v;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// u and v are pt's offsets as fractions of the node's width and height, so (0,0) is
        /// TopLeft.
        /// </summary>
        private PointF GetApproxValue(Node node, PointF pt)
        {
            if (!node.UseApproximationValid)
            {
                throw new InvalidOperationException();
            }

            float u = (pt.X - node.Bounds.Left) / node.Bounds.Width;
            float v = (pt.Y - node.Bounds.Top) / node.Bounds.Height;

            double gw = 0, x = 0, y = 0;

            for (int i = 0; i < 4; i++)
            {
                double w = GetWeight(i, u, v);
                x += (w * node.TransformedCorners[i].X);
                y += (w * node.TransformedCorners[i].Y);
                gw += w;
            }

            x = x / gw;
            y = y / gw;

            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// TransformedCorners holds the projected corners in GetCorner order plus the projected
        /// centre at index 4; Subnodes fill lazily in GetSubNodeIndex order.
        /// </summary>
        private class Node
        {
            public Node()
            {
                Subnodes = new Node[4];
            }
            public RectangleF Bounds { get; set; }
            public PointF Split { get; set; }
            public Node[] Subnodes { get; set; }
            public PointF[] TransformedCorners { get; set; }
            public bool UseApproximation { get; set; }
            public bool UseApproximationValid { get; set; }
            public bool ProjectionError { get; set; }

        }

    }
}
