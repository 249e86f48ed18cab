/*
 * Defines the OGR virtual format for .ovf and .vrt files as a singleton that creates
 * GDALVirtualFormatPhysicalMap instances, together with that map class. Feature counts and layer
 * icons come from the per-file layer meta infos, not from opening the layers; a lookup matches the
 * layer name exactly and takes the first hit. These maps are not embeddable and list no support
 * files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using BriveVik.Common;
using BriveVik.Geometry;
using BriveVik.GDI;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Licensing;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using Resources = BriveVik.Maps.Providers.SHP.Resources;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// This IGeoDataFormat implementation provides support for GDAL/OGR VIRTUAL FORMAT
	/// </summary>
	[Availability(AvailabilityModes.Basic)]
	public class GDALVirtualFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Statische Instanz der GDALVirtualFormat-Klasse.
		/// This GeoDataFormat Instance can be used as a singleton and can be handed over to every GeoDataset-Implementation.
		/// </summary>
		public static GDALVirtualFormat Instance { get; } = new GDALVirtualFormat();

		public const int GEOLEVEL_VIRTUALFORMAT = 114;

		private GDALVirtualFormat() : base(
			"OVF",
			Resources.VRTDateien, 
			"OGR_VRT",
			[".ovf", ".vrt"],
			GEOLEVEL_VIRTUALFORMAT,
			(args) => 
			{
				return CreatePhysicalMapRawAndInititialize(() => 
					new GDALVirtualFormatPhysicalMap(), args
				);
			},
			GeoFormatCapabilities.Creation
		)
		{}
	}

	public class GDALVirtualFormatPhysicalMap : OgrBasePhysicalMap
	{
		public GDALVirtualFormatPhysicalMap()
		{
		}

		public GDALVirtualFormatPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}

		protected override OgrGeoDataFormat GetGeoDataFormat()
		{
			return GDALVirtualFormat.Instance;
		}

		protected override bool ShouldSynchronizeMetaInfoRequest() => true;

		/// <summary>
		/// Returns null when the file has no layer of that name; names are compared
		/// case-sensitively with ==.
		/// </summary>
		private LayerMetaInfos? GetMetaInfos(string path, string layerName)
		{
			return GetMetaInfos(path)
					.Where(_info => _info.Layername == layerName)
					.FirstOrDefault();
		}

		public override int GetFeatureCount(string path, string layerName)
		{
			var metaInfo = GetMetaInfos(path, layerName);

			// An unknown layer reports -1, the same value that maps without counts, such as
			// KmlPhysicalMap, always return.
			if (metaInfo == null)
				return -1;

			return metaInfo.Featurecount;
		}

		public override BrowseResultImageTypes GetIconKey(string path, string layerName)
		{
			var metaInfo = GetMetaInfos(path, layerName);

			if(metaInfo ==  null)
				return BrowseResultImageTypes.Undefined;

			// Only polygon, line and point layer types get a specific icon; any other type gets
			// Undefined, just like an unknown layer.
			switch (metaInfo.Layertype)
			{
				case FeatureType.Polygon:
					return BrowseResultImageTypes.LayerPolygon;
				case FeatureType.Line:
					return BrowseResultImageTypes.LayerPolyline;
				case FeatureType.Point:
					return BrowseResultImageTypes.LayerPoint;
				default:
					return BrowseResultImageTypes.Undefined;
			}
		}

		/// <summary>
		/// Virtual format maps are never embeddable, unlike the GeoJSON, GeoPackage and KML maps,
		/// which return true.
		/// </summary>
		protected override bool InternalIsEmbeddable(
			IServiceProvider serviceProvider,
			string connectionString)
		{
			return false;
		}

		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			yield break;
		}
	}
}
