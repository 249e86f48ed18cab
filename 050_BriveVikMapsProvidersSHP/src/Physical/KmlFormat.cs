/*
 * Registers KML and KMZ files as an OGR format with creation and operational capability, exposed
 * as a singleton. Reading goes through KmlPhysicalMap; creating new files goes through a custom
 * creator factory that preselects WGS84 latitude/longitude and limits layer names to valid XML
 * characters.
 */
using System.Collections.Generic;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.Projection;
using Resources = BriveVik.Maps.Providers.SHP.Resources;
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.Licensing;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// This IGeoDataFormat implementation provides support for the KML format.
	/// </summary>
	[Availability(AvailabilityModes.Core)]
	public class KmlFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Statische Instanz der KmlFormat-Klasse.
		/// This GeoDataFormat Instance can be used as a singleton and can be handed over to every GeoDataset-Implementation.
		/// </summary>
		public static KmlFormat Instance { get; } = new KmlFormat();

		public const int GEOLEVEL_KML = 115;


		private KmlFormat() : base(
			"KML",
			Resources.KMLDateien,
			"KML",
			[".kml", ".kmz"],
			GEOLEVEL_KML,
			(args) =>
			{
				return CreatePhysicalMapRawAndInititialize(() =>
					new KmlPhysicalMap(), args
				);
			},
			GeoFormatCapabilities.Creation | GeoFormatCapabilities.Operational
		)
		{
			// Replaces the base creator factory, so map creation goes through GetMapCreator below.
			base.MapCreatorFactory = GetMapCreator;
		}

		private IPhysicalMapCreator GetMapCreator(MapCreatorCreationArgs args)
		{
			// Each call builds a new creator, tied to the singleton Instance.
			var mapCreator = new GenericPhysicalMapCreator(Instance);

			mapCreator.SetPreferredCoordinateSystem(SpatialReference.LatLonWGS84);
			
			// Layer names are limited to valid XML characters, as KML is an XML format.
			mapCreator.LayerNameOption = OgrPhysicalMapCreator.LayerNameFlags.OnlyValidXmlChars;

			mapCreator.ServiceProvider = args.ServiceProvider;

			return mapCreator;
		}
	}

	public class KmlPhysicalMap : OgrBasePhysicalMap
	{
		public KmlPhysicalMap()
		{
		}

		public KmlPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}

		protected override OgrGeoDataFormat GetGeoDataFormat()
		{
			return KmlFormat.Instance;
		}

		/// <summary>
		/// Returns -1 for every path and layer, so no count is reported.
		/// </summary>
		public override int GetFeatureCount(string path, string layerName)
		{
			return -1;
		}

		protected override bool InternalIsEmbeddable(
			IServiceProvider serviceProvider,
			string connectionString)
		{
			// Any connection string counts as embeddable.
			return true;
		}

		/// <summary>
		/// The main file stands alone; the empty sequence lists no support files.
		/// </summary>
		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			yield break;
		}
	}
}
