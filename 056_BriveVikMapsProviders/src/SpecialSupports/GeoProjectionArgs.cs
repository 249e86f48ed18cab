/*
 * Describes reprojecting map data from a previous spatial reference to a destination, keeping the
 * previous bounds for rescaling. Projections come from ProjectionCache for any source reference
 * paired with the fixed destination. The rescale factors are the longitude and latitude scales at
 * the centre point of the given bounds. AverageRescale computes those factors for the previous
 * reference and bounds on first use and keeps them.
 */
using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public class GeoProjectionArgs
    {
        /// <summary>
        /// SizeF.Empty marks the rescale as not yet computed; a computed result with zero width and
        /// height is also empty and would be recomputed on every read.
        /// </summary>
        SizeF _defAvfRescale = SizeF.Empty;

        public GeoProjectionArgs(SpatialReference previousMapProjection, SpatialReference destination, RectangleF previousBounds)
        {
            if (destination == null)
                throw new ArgumentNullException("destination");

            if (!destination.IsValid)
                throw new ArgumentException("destination");

            if (previousMapProjection == null)
                throw new ArgumentNullException("previousMapProjection");

            if (!previousMapProjection.IsValid)
                throw new ArgumentException("previousMapProjection");

            // Only asserted, not enforced, so empty bounds still construct an instance and reach
            // AverageRescale.
            TraceHelper.Assert(!previousBounds.IsEmpty); // Voraussetzung für AverageRescale

            this.Destination = destination;
            this.PreviousMapSettings = previousMapProjection;
            this.PreviousBounds = previousBounds;
        }

        public Projection.Projection GetProjection(SpatialReference current)
        {
            if (current == null)
                throw new ArgumentNullException();

            var projection = ProjectionCache.Instance.Get(current, this.Destination);
            return projection;
        }

        /// <summary>
        /// Fetched through the cache on every read, mapping PreviousMapSettings to Destination.
        /// </summary>
        public Projection.Projection Projection { get { return GetProjection(this.PreviousMapSettings); } }

        public SpatialReference Destination { get; private set; }

        public SpatialReference PreviousMapSettings { get; private set; }

        public RectangleF PreviousBounds { get; private set; }

        public float GetAverageRescaleX(SpatialReference current, RectangleF currentBounds)
        {
            var projection = GetProjection(current);
            // Both axis methods evaluate the same centre-point scales; X takes the longitude
            // factor and Y the latitude factor.
            var sc = DistanceCalculation.GetCenterpointScales(projection, currentBounds);
            return (float)sc.ScaleLon;
        }

        public float GetAverageRescaleY(SpatialReference current, RectangleF currentBounds)
        {
            var projection = GetProjection(current);
            var sc = DistanceCalculation.GetCenterpointScales(projection, currentBounds);
            return (float)sc.ScaleLat;
        }

        public SizeF AverageRescale
        {
            get
            {
                if (_defAvfRescale.IsEmpty)
                {
                    var xrs = GetAverageRescaleX(this.PreviousMapSettings, this.PreviousBounds);
                    var yrs = GetAverageRescaleY(this.PreviousMapSettings, this.PreviousBounds);
                    _defAvfRescale = new SizeF(xrs, yrs);
                }
                return _defAvfRescale;
            }
        }
    }
}
