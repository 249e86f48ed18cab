using BriveVik.Drawing;
using BriveVik.Maps;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Some helper methods for enriching <see cref="IGeoBounds"/> with additional capabilities.
	/// </summary>
	public static class CoordinateOperations
	{
		/// <summary>
		/// Returns a bounding box covering both inputs, in one shared spatial reference.
		/// </summary>
		public static IGeoBounds Union(this IGeoBounds bounds1, IGeoBounds bounds2)
		{
			var ns1 = bounds1.GetNativeSpatialReference();

			// The native reference of bounds2, compared with that of bounds1 to pick the
			// shared system.
			var ns2 = bounds2.GetNativeSpatialReference();

			// do the computation in bounds1 native spatial reference system (arbitrary choice)
			var spatialRef = ns1 == ns2 ? bounds1.GetNativeSpatialReference() : SpatialReference.LatLonWGS84;

			// An invalid or failing projection yields an empty rectangle, which is still passed
			// into the union.
			var bb1_proj = bounds1.ToRectangle(spatialRef);
			var bb2_proj = bounds2.ToRectangle(spatialRef);

			var union = RectangleF.Union(bb1_proj, bb2_proj);
			return new GeoBounds(union, spatialRef);
		}
		 
		/// <summary>
		/// Returns the center of the bounding box.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		public static IGeoCoordinate GetCenter(this IGeoBounds bounds)
		{
			// The center is taken in native coordinates, so no projection error applies here.
			var centerOfBounds = bounds.ToRectangle(bounds.GetNativeSpatialReference()).GetCenter();
			return new GeoCoordinate(centerOfBounds, bounds.GetNativeSpatialReference());
		}
	}
}
