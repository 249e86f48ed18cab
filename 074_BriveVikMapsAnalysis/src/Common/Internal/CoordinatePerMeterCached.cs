/*
 * Returns the average coordinates-per-meter of a projection, recomputing only when a different
 * SpatialReference instance arrives. The midpoint matters only on that recompute; later calls with
 * other midpoints get the stored value. A null reference yields 1.
 */
using BriveVik.Projection;
using BriveVik.Drawing;
using static BriveVik.Projection.DistanceCalculation;

namespace BriveVik.Maps.Analysis.Common.Internal
{
    public class CoordinatePerMeterCached
    {
        private double _lastCoordsPerMeter = 1;
        private SpatialReference _lastSpatialReferenceMaxSize;

        public double GetCoordinatePerMeter(SpatialReference spatialReference, PointF midpoint){

            if (spatialReference == null){
                return 1;
            }

            if (!ReferenceEquals(spatialReference, _lastSpatialReferenceMaxSize))
            {
                _lastCoordsPerMeter = midpoint.GetCoordinatesPerMeter(spatialReference).Average;
                _lastSpatialReferenceMaxSize = spatialReference;
            }

            return _lastCoordsPerMeter;
        }
    }
}
