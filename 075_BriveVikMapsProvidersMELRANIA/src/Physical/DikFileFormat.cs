/*
 * Describes the DIK format as one shared instance. The base class gets a factory that builds and
 * initializes a DikPhysicalMap for each open request. The constructor body then sets the defaults
 * and a browser factory.
 */
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
	/// <summary>Ermöglicht das Öffnen von *.dik-Daten</summary>
	public class DikFileFormat : MelraniaBasedGeoDataFormat
	{
        private DikFileFormat()
			: base(
			"DIK",
			"DIK-Dateien",
			(_args) => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new DikPhysicalMap(), _args),
			GeoFormatCapabilities.CanProvideMultipleGeographies | GeoFormatCapabilities.CanProvideLeitwege)
		{
			DefaultContentID = GEOLEVEL_DIK;
			DefaultFileExtension = ".dik";
			MapBrowserFactory = (_args) => GenericGeoDataFormat.CreateMapBrowserRawAndInititialize(() => new Browsing.DikBrowser(), _args);
		}

		/// <summary>
		/// The constructor is private, so this property holds the only instance.
		/// </summary>
		public static DikFileFormat Instance { get; } = new DikFileFormat();
		/// <summary>Typ für DIK-Daten</summary>
		public const int GEOLEVEL_DIK = 76;
	}
}
