/*
 * Single descriptor for the "REFX" format with the ".refx" extension. Its factories create a
 * RefxPhysicalMap or a RefxBrowser and run the shared generic initialisation on them.
 */
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
	/// <summary>
	/// Repräsentiert den Provider für das Dateiformat Refx.
	/// </summary>
	public class RefxFileFormat : MelraniaBasedGeoDataFormat
	{
		/// <summary>
		/// Content ID that RefxPhysicalMap puts into its browse results.
		/// </summary>
		public const int GEOLEVEL_REFX = 75;

		private static readonly RefxFileFormat s_instance = new RefxFileFormat();

		/// <summary>
		/// The private constructor means Instance is the only object of this class.
		/// </summary>
		private RefxFileFormat()
			: base(
			"REFX",
			"Referenzdateien",
			(PhysicalMapFromFormatCreationArgs _args) => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new RefxPhysicalMap(), _args),
			GeoFormatCapabilities.CanHandleFilenames | GeoFormatCapabilities.CanCreatePhysicalMap)
		{
			DefaultContentID = GEOLEVEL_REFX;
			DefaultFileExtension = ".refx";
			MapBrowserFactory =
				(MapBrowserCreationArgs _args) =>
				GenericGeoDataFormat.CreateMapBrowserRawAndInititialize(
				() => new BriveVik.Maps.Providers.MELRANIA.Physical.Browsing.RefxBrowser(),
				_args);
		}

		/// <summary>
		/// Gibt die einzige Instanz der Klasse zurück.
		/// </summary>
		public static RefxFileFormat Instance => s_instance;
	}
}
