/*
 * Bounding box stored as a south-west and a north-east corner in its native spatial reference.
 * ToRectangle returns the box in another reference and reprojects through ProjectionCache when a
 * non-identity projection is needed. Subclasses can override the projection step, as
 * GeoBoundsWithCache does to cache results. A box is valid only when it has a native reference.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Projection;
using System;
using System.Diagnostics;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers
{
    [DebuggerDisplay("Left={ToRectangleWgs84().Left}, Top={ToRectangleWgs84().Top}, Right={ToRectangleWgs84().Right}, Top={ToRectangleWgs84().Bottom}, NativeSpatialReference={NativeSpatialReference}, Type={GetType()}")]
    public class GeoBounds : IGeoBounds
    {
        /// <summary>
        /// Corner order is only asserted, not enforced, so reversed corners are still stored.
        /// </summary>
        public GeoBounds(PointF southWest, PointF northEast, SpatialReference spatialReference)
        {
            TraceHelper.Assert(southWest.X <= northEast.X);
            TraceHelper.Assert(southWest.Y <= northEast.Y);

            NativeSouthWest = southWest;
            NativeNorthEast = northEast;
            NativeSpatialReference = spatialReference;
        }

        /// <summary>
        /// TopLeft becomes the south-west corner and BottomRight the north-east one. ToRectangle
        /// builds its rectangle from the same corners in the same order, so a rectangle passed here
        /// comes back unchanged when no projection applies.
        /// </summary>
        public GeoBounds(RectangleF bounds, SpatialReference spatialReference) : this(bounds.TopLeft, bounds.BottomRight, spatialReference)
        {
        }

        public PointF NativeSouthWest { get; private set; }

        public PointF NativeNorthEast { get; private set; }

        public SpatialReference NativeSpatialReference { get; private set; }

        /// <summary>
        /// Any projection error is traced and turned into an empty rectangle instead of being
        /// thrown.
        /// </summary>
        protected virtual RectangleF InternalGetProjected(RectangleF nativeRect, SpatialReference spatialReference)
        {
            try
            {
                RectangleF projected = nativeRect;
                var projection = GetProjectionTo(spatialReference);
                if (projection != null && !projection.IsIdentity)
                {
                    projected = projection.TransformBounds(projected);
                }
                return projected;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return RectangleF.Empty;
            }
        }

        RectangleF IGeoBounds.ToRectangle(SpatialReference spatialReference)
        {
            // An invalid box yields an empty rectangle for a non-null target. With a null target
            // it falls through and returns the native corners unprojected.
            if (!this.IsValid() && spatialReference != null)
            {
                return RectangleF.Empty;
            }

            var rectDegrees = RectangleF.FromLTRB(NativeSouthWest.X, NativeSouthWest.Y, NativeNorthEast.X, NativeNorthEast.Y);
            var projected = InternalGetProjected(rectDegrees, spatialReference);
            return projected;
        }

        public RectangleF ToRectangleWgs84()
        {
            return ((IGeoBounds)this).ToRectangle(SpatialReference.LatLonWGS84);
        }

        protected virtual Projection.Projection GetProjectionTo(SpatialReference spatialReference)
        {
            // Returns null, meaning no projection, for a null target, for the native reference
            // itself, or when both references are null or empty.
            if (spatialReference == null || spatialReference == NativeSpatialReference ||
                (SpatialReference.IsNullOrEmpty(NativeSpatialReference) && SpatialReference.IsNullOrEmpty(spatialReference)))
            {
                return null;
            }

            return ProjectionCache.Instance.Get(NativeSpatialReference, spatialReference);
        }

        SpatialReference IGeoBounds.GetNativeSpatialReference()
        {
            return NativeSpatialReference;
        }

        public bool IsValid()
        {
            return NativeSpatialReference != null;
        }
    }
}
