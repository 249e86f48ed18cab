/*
 * Applies barrier lengthening to earth real-distance metrics built for the given spatial
 * reference, which become the wrapped base calculation.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Metrics.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Metrics {
	public class EarthRealDistanceBarrierMetrics : BaseBarrierendistanz {

		public EarthRealDistanceBarrierMetrics(SpatialReference spatialReference)
			: base(new EarthRealDistanceMetrics(spatialReference)) {
		}
	}
}
