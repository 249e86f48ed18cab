using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Licensing;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Info über ein Geo-Datenformat
	/// </summary>
	[Availability(AvailabilityModes.Free)]
	public class SVGGeoFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Darstellbarkeit von SVG-Inhalten, normalerweise nicht benutzt.
		/// </summary>
		public const int GEOLEVEL_SVGFORMAT = 721;

		/// <summary>
		/// Multi-layer SVG format; it passes no OGR driver name and allows implicit creation.
		/// </summary>
		private SVGGeoFormat()
			: base( "SVG",
			"Scalable Vector Graphics Dateien",
			null,
			".svg",
			GEOLEVEL_SVGFORMAT,
			_args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new SVGPhysicalMap(), _args),
			GeoFormatCapabilities.MapCreation
			| GeoFormatCapabilities.MultipleLayer
			| GeoFormatCapabilities.ImplictCreation) 
		{
			MapCreatorFactory = GetMapCreator;
		}

		private IPhysicalMapCreator GetMapCreator(MapCreatorCreationArgs args)
		{
			var mapCreator = new SvgPhysicalMapCreator();
			mapCreator.ServiceProvider = args.ServiceProvider;
			return mapCreator;
		}

		///<summary>Gets a ready to user instance of the svg format</summary>
		///<value>User The SVGGeoFormat read to use instance.</value>
		public static SVGGeoFormat Instance { get; } = new SVGGeoFormat();

	}
}
