using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Licensing;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using System.IO;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// This IGeoDataFormat implementation provides support for Geopackage Vector Data
	/// </summary>
	[Availability(AvailabilityModes.Basic)]
	public class GeopackageFormat : OgrGeoDataFormat
	{
		/// <summary>
		/// Statische Instanz der GeopackageFormat-Klasse.
		/// This GeoDataFormat Instance can be used as a singleton and can be handed over to every GeoDataset-Implementation.
		/// </summary>
		public static GeopackageFormat Instance { get; } = new GeopackageFormat();

		public const int GEOLEVEL_GPKG = 124;

		/// <summary>
		/// Unlike the other formats this constructor is protected, so the format can be subclassed.
		/// </summary>
		protected GeopackageFormat(): base(
			"GPKG",
			Resources.GPKGDateien, 
			"GPKG",
			".gpkg",
			GEOLEVEL_GPKG,
			(args) => 
			{
				return CreatePhysicalMapRawAndInititialize(() => 
					new GpkgPhysicalMap(), args
				);
			},
			GeoFormatCapabilities.Creation
		)
		{
			// use customized Creator
			base.MapCreatorFactory = GetMapCreator;
		}

		private IPhysicalMapCreator GetMapCreator(MapCreatorCreationArgs args)
		{
			// The creator is always bound to the shared Instance, even when this method runs on a
			// derived format.
			var mapCreator = new GenericPhysicalMapCreator(Instance);

			// New layers are created in WGS84 latitude/longitude unless something else is chosen.
			mapCreator.SetPreferredCoordinateSystem(SpatialReference.LatLonWGS84);

			mapCreator.ServiceProvider = args.ServiceProvider;

			return mapCreator;
		}
	}

	/// <summary>
	/// The read an dwrite functionality to access gpkg data
	/// </summary>
	public class GpkgPhysicalMap : OgrBasePhysicalMap
	{
		/// <summary>
		/// Default empty constructor
		/// </summary>
		public GpkgPhysicalMap()
		{
		}

		/// <summary>
		/// construt by physical
		/// </summary>
		/// <param name="shpFile">ogr layer</param>
		public GpkgPhysicalMap(BriveVik.OGRWrapper.Layer shpFile)
			: base(shpFile)
		{
		}

		/// <inheritdoc/>
		protected override OgrGeoDataFormat GetGeoDataFormat()
		{
			return GeopackageFormat.Instance;
		}

		/// <summary>
		/// Returns the encryption key if needed or null.
		/// </summary>
		/// <returns></returns>
		protected override string GetEncryptionKey(string filename)
		{
			// Names ending in ".lt.gpkg", in any letter case, get the fixed key. All other names
			// use the base key.
			if (!string.IsNullOrEmpty(filename) && filename.ToLower().EndsWith(".lt.gpkg"))
				return "<ENCRYPTION_KEY>";

			return base.GetEncryptionKey(filename);
		}

		public override int GetFeatureCount(string path, string layerName)
		{
			return -1;
		}

		/// <summary>
		/// (passes it to Layer.SetSldStyleWithEmbeddedLayerStyleDef)
		/// </summary>
		protected bool InitStyleInInfoMode { get; set; }

		protected override void OnInitSldStyle(ShpLogicalLayer logicalLayer)
		{
			// In info mode, style initialization is skipped unless InitStyleInInfoMode is set.
			if (logicalLayer.OpenedInInfoMode && !InitStyleInInfoMode)
				return;

			// The embedded style wins. Base styling runs only when no embedded style was set.
			if (!InitSldStyleWithEmbeddedLayerStyleDef(logicalLayer))
				base.OnInitSldStyle(logicalLayer);
		}

		private bool EmbeddedStylesAvailable(ShpLogicalLayer logicalLayer)
		{
			try
			{
				// check if the table layer_styles exists
				string scmd = @"select count(*) from sqlite_master where type='table' AND name='layer_styles'";
				var val = logicalLayer.Dataset.ExecuteSqlScalar(scmd);
				// Counts matching entries in sqlite_master. Any error, such as a dataset that
				// cannot run this query, counts as no embedded styles.
				int count = Convert.ToInt32(val);
				return count > 0;
			}
			catch
			{ 
				return false; // ignore no connection string
			}
		}

		/// <summary>
		/// Behandelt den Sonderfall wenn layer_styles enthalten ist
		/// Es kann immer nur ein Stil gesetzt werden!!!
		/// </summary>
		/// <returns>true, wenn der Stil aus der .gpkg gelesen und gesetzt worden ist</returns>
		[SuppressMessage("Diagnostics", "CA1031")]
		private bool InitSldStyleWithEmbeddedLayerStyleDef(
			ShpLogicalLayer logicalLayer)
		{
			if (logicalLayer?.OgrLayer == null)
				return false;

			if (!EmbeddedStylesAvailable(logicalLayer))
				return false; // no layer_styles


			try
			{
				#pragma warning disable CA1806

				OgrPhysicalLayer ogrPhysicalLayer = logicalLayer.GetOgrPhysicalLayer();

				#pragma warning restore CA1806

				string tableName = ogrPhysicalLayer.Layername;

				// find possible styles only for the main layer compare/consider only f_table_name
				// You could also check the layer_styles. In some exports (GeoPackageInfoWriter.cs) there seem to be situations where the column f_table_name is not filled but the name is still in the column "name".
				//	less important but in the doc https://www.geopackage.org/spec/#feature_style_extension the column f_geometry_column seems to be filled although the geometry definedn in the geopackage gpkg_geometry_columns is null. 
				//	in such exports it is filled with the column filled in gpkg_geometry_columns -> maybe this is an indicator

				// the given connection string might have a style definition e.g. styleSLD=name, then we
				// have to look up the table
				string? styleIDFromConnectionString = null;
				if(!string.IsNullOrEmpty(ogrPhysicalLayer.ConnectionString))
				{
					var dict = Common.Strings.ConnectionStringParser
						.Parse(ogrPhysicalLayer.ConnectionString); // might be null

					var style = ConnectionStringHelper.GetStyle(dict);
					// If both were set, StyleResult would be used.
					var styleResult = style.styleId;
					var styleResultFile = style.styleLink;
					// both are exclusive, so we can even decide which to pick
					if (styleResult != null)
						styleIDFromConnectionString = styleResult;
					else if(styleResultFile != null)
						styleIDFromConnectionString = styleResultFile;
				}

				object? oresult = null;

				// The exception thrown below for an explicit style ID is caught by the outer
				// handler, which reports it and falls back.
				try
				{ 
					// Single quotes are doubled so names stay inside the SQL literal, e.g. a'b
					// becomes 'a''b'. A null table name gives f_table_name=''.
					string scmd = $"select styleSLD from layer_styles where f_table_name='{tableName?.Replace("'", "''")}'";
					if (styleIDFromConnectionString != null)
						scmd += $" and styleName='{styleIDFromConnectionString.Replace("'", "''")}'";

					oresult = logicalLayer.Dataset.ExecuteSqlScalar(scmd);
				}
				catch (Exception x)
				{
					// if there's a problem with locating the style we generally do a fallback
					// ignore layer_styles
					// (in case of missing or wrong reference of style 
					// column selection of layer (for proper) geopackage exports
					// but throw exception if IDFromConnectionString is existant -> explicite error

					if (!String.IsNullOrEmpty(styleIDFromConnectionString))
						throw new Exception(
							$"2604023400: Das Geopackage '{Path.GetFileName(Filename)}' enthält keine Stildefinition mit ID '{styleIDFromConnectionString}' für Layer '{tableName}'", x);
				}

				if (oresult == null) // no result, fallback
					return false;

				// layer-wise styles are found, parse corresponding Style
				var sldCode = oresult as string;
				// A result that is not a string also falls back.
				if (sldCode == null)
					return false; // no result, fallback

				// Returning true keeps OnInitSldStyle from applying the base style.
				logicalLayer.SetSldStyleDefinition(sldCode);

				return true;
			}
			catch (Exception ex)
			{
				// do a fallback by local definition
				TraceHelper.TraceAndReportError(ex);
				// Any failure is reported, and the caller then applies the base style.
				return false;
			}
		}

		protected override bool InternalIsEmbeddable(
			IServiceProvider serviceProvider,
			string connectionString)
		{
			return true;
		}

		protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
		{
			yield break;
		}
	}
}
