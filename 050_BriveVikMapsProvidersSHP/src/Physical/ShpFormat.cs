using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Info über ein Geo-Datenformat
	/// </summary>
	public class ShpFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Darstellbarkeit von SHP-Inhalten, normalerweise nicht benutzt.
		/// </summary>
		public const int GEOLEVEL_SHP = 78;

		/// <summary>
		/// Single-layer, creatable format for .shp files; the driver name "ESRI Shapefile" is
		/// passed to OGR.
		/// </summary>
		private ShpFormat()
			: base( "SHP",
			Resources.ShapeDateien,
			"ESRI Shapefile",
			".shp",
			GEOLEVEL_SHP,
			_args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new ShpPhysicalMap(), _args),
			GeoFormatCapabilities.MapCreation
			| GeoFormatCapabilities.SingleLayer)
		{
			// The creator needs the service provider from the creation args, so it is built fresh
			// for each request.
			MapCreatorFactory = GetMapCreator;
		}

		private IPhysicalMapCreator GetMapCreator(MapCreatorCreationArgs args)
		{
			var mapCreator = new ShpPhysicalMapCreator();
			mapCreator.ServiceProvider = args.ServiceProvider;
			return mapCreator;
		}

		///<summary>Gets a ready to user instance of the shape format</summary>
		///<value>User The ShpFormat read to use instance.</value>
		public static ShpFormat Instance { get; } = new ShpFormat();
	}
}
