/*
 * GeoBounds variant that remembers projected rectangles per target spatial reference, so repeated
 * conversions to the same reference reproject only once.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Projection;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers
{
    public class GeoBoundsWithCache : GeoBounds
    {
        public GeoBoundsWithCache(PointF southWest, PointF northEast, SpatialReference spatialReference) : base(southWest, northEast, spatialReference)
        {
        }

        public GeoBoundsWithCache(RectangleF bounds, SpatialReference spatialReference) : base(bounds, spatialReference)
        {
        }

        protected override RectangleF InternalGetProjected(RectangleF nativeRect, SpatialReference spatialReference)
        {
            // Requests for the native reference bypass the cache.
            if (spatialReference == null || spatialReference == NativeSpatialReference)
            {
                return base.InternalGetProjected(nativeRect, spatialReference);
            }
            // Without a native reference no projection is possible, so an empty rectangle is
            // returned and nothing is cached.
            if (NativeSpatialReference == null)
            {
                return RectangleF.Empty;
            }
            // References equal by Equals are likewise served directly, without a cache entry.
            if (spatialReference.Equals(NativeSpatialReference))
            {
                return base.InternalGetProjected(nativeRect, spatialReference);
            }

            if (this._calculatedResult == null)
            {
                this._calculatedResult = new Dictionary<SpatialReference, RectangleF>();
            }

            var result = RectangleF.Empty;
            // nativeRect is not part of the key, which relies on the corners never changing after
            // construction. Empty results from failed projections are cached too, so a failure is
            // not retried.
            if (!this._calculatedResult.TryGetValue(spatialReference, out result))
            {
                result = base.InternalGetProjected(nativeRect, spatialReference);
                this._calculatedResult[spatialReference] = result;
            }

            return result;
        }

        private Dictionary<SpatialReference, RectangleF> _calculatedResult;
    }
}
