/*
 * Singleton service that converts polygon and polyline collections to and from WKT text by
 * delegating each direction to WktStringConversion; the L-suffixed methods handle polylines.
 */
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.Maps.Providers.SHP.Services
{
	/// <summary>
	/// Converts polygons and polylines to and from WKT strings.
	/// </summary>
	public class PolygonToWktTranslation : IPolygonToWktTranslation
	{
		public static PolygonToWktTranslation Instance { get; private set; } = new PolygonToWktTranslation();

		/// <summary>
		/// The private constructor leaves Instance as the only instance.
		/// </summary>
		private PolygonToWktTranslation()
		{
		}

		public PolyPolygonF FromWktString(string wktString)
		{
			return WktStringConversion.CreateForWkt(wktString);
		}

		public string ToWktString(PolyPolygonF p)
		{
			return WktStringConversion.GetWktString(p);
		}

		public PolyPolylineF FromWktStringL(string wktString)
		{
			return WktStringConversion.CreateForWktL(wktString);
		}

		public string ToWktStringL(PolyPolylineF p)
		{
			return WktStringConversion.GetWktStringL(p);
		}
	}
}
