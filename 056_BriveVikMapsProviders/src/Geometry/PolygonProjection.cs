/*
 * Projects polygon shapes and reports failure by returning a result the caller supplies.
 * ProjectorWithError wraps a projection, passes a sentinel point as the failure value and sets a
 * flag when any projected point equals it. GetProjected runs that projector over a whole shape and
 * returns errorResult if the flag is set. GetProjectedWithCheck projects in two steps through
 * LatLonWGS84 and trims the shape to a box inside the world's edges between the steps.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using System;

namespace BriveVik.Maps.Providers.Geometry
{
    public static class PolygonProjection
    {
        #region Public Methods

        #region Private Classes

        private class ProjectorWithError
        {
            #region Private Fields

            /// <summary>
            /// Any projected point equal to this sentinel marks the whole transform as failed.
            /// </summary>
            private static readonly PointF ErrorResult = new PointF(float.MaxValue, float.MaxValue);

            #endregion Private Fields

            #region Public Constructors

            public ProjectorWithError(Projection.Projection projection)
            {
                Projection = projection;
            }

            #endregion Public Constructors

            #region Public Properties

            /// <summary>
            /// Set to true on the first failed point and never reset, so one projector serves one
            /// shape.
            /// </summary>
            public bool ErrorOccured { get; private set; }

            // Parameters
            public Projection.Projection Projection { get; private set; }

            #endregion Public Properties

            #region Public Methods

            public PointF Transform(PointF value)
            {
                var ret = Projection.Transform(value, ErrorResult, false);
                if (ret == ErrorResult)
                    ErrorOccured = true;
                return ret;
            }

            #endregion Public Methods
        }

        #endregion Private Classes

        public static PolyPolygonF GetProjected(PolyPolygonF source, Projection.Projection projection, PolyPolygonF errorResult)
        {
            if (source == null)
                return null;

            if (projection == null)
                throw new ArgumentNullException("projection");

            var proja = new ProjectorWithError(projection);
            // Every point of source passes through proja.Transform, so one failed point flags the
            // whole shape.
            var ret = source.Transform(new PointFTransformation(proja.Transform));

            if (proja.ErrorOccured)
            {
                // The partial result is disposed, and the caller gets the errorResult instance
                // itself, which it can test by reference.
                if (ret != null)
                    ret.Dispose();
                return errorResult;
            }
            return ret;
        }

        public static PolyPolygonF GetProjectedWithCheck(PolyPolygonF source, Projection.Projection projection, PolyPolygonF errorResult)
        {
            // First step: from the projection's source system to LatLonWGS84, taken from
            // ProjectionCache.
            Projection.Projection projectionOrig = ProjectionCache.Instance.Get(projection.Source, SpatialReference.LatLonWGS84);

            PolyPolygonF pp = GetProjected(source, projectionOrig, errorResult);
            if (ReferenceEquals(pp, errorResult))
                return errorResult;

            // The box spans x from -179.999 to about 179.9999 and y from -89 to 89.
            RectangleF rMapExtents = new RectangleF(-179.999f, -89f, 359.9989f, 178f); // one degree less than clip border of the world
            var ppReal = pp & rMapExtents;

            // The intersection in ppReal is a separate shape, so the first-step result can be
            // disposed here.
            pp.Dispose();

            Projection.Projection projReal = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, projection.Destination);

            // Second step: from LatLonWGS84 to the destination; a failure here also returns
            // errorResult.
            var ppResult = GetProjected(ppReal, projReal, errorResult);

            ppReal.Dispose();

            return ppResult;
        }
    }

    #endregion Public Methods
}
