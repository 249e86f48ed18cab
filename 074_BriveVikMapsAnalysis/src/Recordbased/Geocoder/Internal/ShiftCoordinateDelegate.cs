/*
 * Delegate that returns a shifted point from a point, a key, a hit count and a spatial reference.
 */
using BriveVik.Projection;
using BriveVik.Drawing;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal
{
	internal delegate PointF ShiftCoordinateDelegate(PointF fpt, object key, int hitCount, SpatialReference spatialReference);
}
