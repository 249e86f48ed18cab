/*
 * Holds the source spatial reference and placement of a shapefile layer, a destination reference,
 * the cached projection between the two, and average rescale factors over that placement.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Layer
{
    public class ShpGeoProjectionArgs
    {
        private SpatialReference m_srSrc;
        private RectangleF m_frtBoundsSrc;

        public ShpGeoProjectionArgs(GeoProjectionArgs args, ShpLogicalLayer layer)
        {
            m_srSrc = layer.ProjectionSettings;
            m_frtBoundsSrc = layer.ParentPlacement;

            Destination = args.Destination;

            Init(args);
        }

        private void Init(GeoProjectionArgs args)
        {
            // The projection comes from the shared ProjectionCache, keyed by source and
            // destination.
            Projection = ProjectionCache.Instance.Get(m_srSrc, Destination);
            AvgScaleX = args.GetAverageRescaleX(m_srSrc, m_frtBoundsSrc);
            AvgScaleY = args.GetAverageRescaleY(m_srSrc, m_frtBoundsSrc);
        }

        public SpatialReference Destination { get; private set; }

        public Projection.Projection Projection { get; private set; }

        public float AvgScaleX { get; private set; }

        public float AvgScaleY { get; private set; }

        /// <summary>
        /// Rebuilds the arguments from the stored source reference and bounds, so the projection
        /// and both scale factors are recomputed for the new destination.
        /// </summary>
        public void SetNewDestination(SpatialReference destination)
        {
            Destination = destination;
            var args = new GeoProjectionArgs(m_srSrc, Destination, m_frtBoundsSrc);
            Init(args);
        }
    }
}
