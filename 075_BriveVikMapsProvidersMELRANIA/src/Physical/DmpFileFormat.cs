/*
 * Describes the DMP format for DistrictManager projects as one shared instance. The base class
 * gets a factory that builds and initializes a DmpPhysicalMap for each open request. The
 * constructor body sets the defaults, a file dialog filter and a browser factory.
 */
using System;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.Licensing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
	/// <summary>Ermöglicht das Öffnen von *.dmp-Daten</summary>
	[AvailabilityAttribute(AvailabilityModes.Object)]
	public class DmpFileFormat : MelraniaBasedGeoDataFormat
	{
        private DmpFileFormat()
			: base(
			"DMP",
			"DistrictManager-Projekte",
			(_args) => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new DmpPhysicalMap(), _args),
			GeoFormatCapabilities.CanProvideMultipleGeographies | GeoFormatCapabilities.CanProvideLeitwege)
		{
			DefaultContentID = GEOLEVEL_DMP;
			DefaultFileExtension = ".dmp";
			// The filter holds a {0} placeholder before the trailing wildcard, not a finished
			// pattern.
			WindowsFileFilter = "DistrictManager-Projekte (*.dmp)|{0}*";
			MapBrowserFactory = (_args) => GenericGeoDataFormat.CreateMapBrowserRawAndInititialize(() => new Browsing.DmpBrowser(), _args);
		}

		public static DmpFileFormat Instance { get; } = new DmpFileFormat();
		/// <summary>Typ für DistrictManager-Daten</summary>
		public const int GEOLEVEL_DMP = 73;
	}
}
