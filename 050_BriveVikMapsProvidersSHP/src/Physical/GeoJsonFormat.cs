using System.Collections.Generic;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using Resources = BriveVik.Maps.Providers.SHP.Resources;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.Licensing;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// This IGeoDataFormat implementation provides support for GDAL/OGR GeoJSON
	/// </summary>
	[Availability(AvailabilityModes.Core)]
	public class GeoJsonFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Statische Instanz der GeoJsonFormat-Klasse.
		/// This GeoDataFormat Instance can be used as a singleton and can be handed over to every GeoDataset-Implementation.
		/// </summary>
		public static GeoJsonFormat Instance { get; } = new GeoJsonFormat();

		/// <summary>
		/// Geolevel-Wert 
		/// </summary>
		public const int GEOLEVEL_GEOJSON = 116;


		/// <summary>
		/// The JSON and GeoJSON file types are registered, and the only capability is Operational.
		/// </summary>
		private GeoJsonFormat() : base(
			"GEOJSON",
			Resources.GeoJSONFiles, 
			"GeoJSON",
			[EFILETYPES.JSON, EFILETYPES.GEOJSON],
			GEOLEVEL_GEOJSON,
			(args) => 
			{
				return CreatePhysicalMapRawAndInititialize(() => 
					new GeoJsonPhysicalMap(), args
				);
			},
			GeoFormatCapabilities.Operational
		)
		{
			// Creators built by this factory receive the format description.
			base.MapCreatorFactory = createMapCreator;

			IPhysicalMapCreator? createMapCreator(MapCreatorCreationArgs _args)
			{
				return CreateMapCreatorRawAndInititialize(
					() => new GeoJsonPhysicalMapCreator(base.Description), _args
				);
			}
		}
	}

	public class GeoJsonPhysicalMap : OgrBasePhysicalMap
	{
		public GeoJsonPhysicalMap()
		{
		}

		public GeoJsonPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}

		protected override OgrGeoDataFormat GetGeoDataFormat()
		{
			return GeoJsonFormat.Instance;
		}

		public override int GetFeatureCount(string path, string layerName)
		{
			// The feature count is not determined for GeoJSON, so -1 is returned for every layer.
			return -1;
		}



		protected override bool AllowFile(string filename)
		{
			// TopoJSON files share the JSON file type. The content check rejects them here so they
			// are not opened as GeoJSON.
			if (TopoJsonPhysicalMap.DetectTopoJsonByContentQuick(filename))
				return false;

			return base.AllowFile(filename);
		}

		protected override bool InternalIsEmbeddable(
			IServiceProvider serviceProvider,
			string connectionString)
		{
			// GeoJSON layers are always embeddable.
			return true;
		}

		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			// A GeoJSON file has no support files.
			yield break;
		}
	}
}
