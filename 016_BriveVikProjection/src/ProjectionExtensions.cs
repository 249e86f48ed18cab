/*
 * Adds a parallelogram transform to Projection and two round-trip error measures for a point
 * projected to WGS84 latitude/longitude through the shared ProjectionCache. Each measure projects,
 * retransforms and projects again, then compares the two WGS84 results.
 */
using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Projection
{
    public static class ProjectionExtensions
    {
        /// <summary>
        /// Passes the points in Corners3 through the projection and builds a new parallelogram from
        /// them.
        /// </summary>
        public static ParallelogramF TransformParallelogram(this Projection p, ParallelogramF par)
        {
            ParallelogramF result  = new ParallelogramF(p.Transform(par.Corners3));
            return result;
        }
        /// <summary>
        /// The error is the distance CalcDistanceWGS84 gives between the two WGS84 points.
        /// </summary>
        public static double GetProjectionErrorAtMeter(PointF pt, SpatialReference spatialReference)
        {
            Projection p = ProjectionCache.Instance.Get(spatialReference, SpatialReference.LatLonWGS84);
            var projected = p.Transform(pt);
            var retransformed = p.Retransform(projected);
            var retransformedProjected = p.Transform(retransformed);

            var meterDistance = DistanceCalculation.CalcDistanceWGS84(projected, retransformedProjected);
            return meterDistance;
        }
        /// <summary>
        /// Same round trip, but the error is the larger absolute X or Y difference in WGS84
        /// degrees.
        /// </summary>
        public static double GetProjectionErrorAtDegree(PointF pt, SpatialReference spatialReference)
        {
            Projection p = ProjectionCache.Instance.Get(spatialReference, SpatialReference.LatLonWGS84);
            var projected = p.Transform(pt);
            var retransformed = p.Retransform(projected);
            var retransformedProjected = p.Transform(retransformed);

            var meterDistance = Math.Max(Math.Abs(projected.X - retransformedProjected.X), Math.Abs(projected.Y - retransformedProjected.Y));
            return meterDistance;
        }
    }
}
