/*
 * Singleton coordinate that marks a failed or unknown position. It is never valid, converts to an
 * empty point in any reference and reports WGS84 as its native reference.
 */
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers
{
	public class ErrorCoordinate : IGeoCoordinate
	{
		public static ErrorCoordinate Instance { get; private set; } = new ErrorCoordinate();

		private ErrorCoordinate() { }

		public PointF ToPoint(SpatialReference spatialReference)
		{
			return PointF.Empty;
		}

		public SpatialReference GetNativeSpatialReference()
		{
			return SpatialReference.LatLonWGS84;
		}

		public bool IsValid()
		{
			return false;
		}
	}
}
