using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Licensing;
using BriveVik.Maps.Providers.SHP.Physical.Creation.TopoJson;
using BriveVik.Maps.Providers.SHP.Physical.Internal;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Info über ein Geo-Datenformat
	/// </summary>
	[Availability(AvailabilityModes.Free)]
	public class TopoJsonFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Darstellbarkeit von TopoJSON-Inhalten, normalerweise nicht benutzt.
		/// </summary>
		public const int GEOLEVEL_TOPOJSON = 125;

		/// <summary>
		/// Also claims ".json", so plain JSON files have to be filtered by content in AllowFile.
		/// </summary>
		private TopoJsonFormat()
			: base( "TOPOJSON",
			Resources.TopoJSONDateien,
			"TopoJSON",
			new[] { ".tjson", ".topojson", ".json" },
			GEOLEVEL_TOPOJSON,
			_args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new TopoJsonPhysicalMap(), _args),
			GeoFormatCapabilities.MapCreation
			| GeoFormatCapabilities.MultipleLayer)
		{
			// A TopoJSON-specific creator is built for each request, carrying the service provider
			// from the args.
			MapCreatorFactory = GetMapCreator;
		}

		private IPhysicalMapCreator GetMapCreator(MapCreatorCreationArgs args)
		{
			var mapCreator = new TopoJsonPhysicalMapCreator();
			mapCreator.ServiceProvider = args.ServiceProvider;
			return mapCreator;
		}

		///<summary>Gets a ready to user instance of the topojson format</summary>
		///<value>User The TopoJsonFormat read to use instance.</value>
		public static TopoJsonFormat Instance { get;  } = new TopoJsonFormat();
	}
}
