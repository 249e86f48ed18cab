/*
 * Converts map API metadata and connection-string parameters into the values the physical-map
 * browsers and layers need. These include folder paths, layer usages and types, captions, scale,
 * z-order and bounding-box parameters, and fetched style XML. Most helpers read a value from a
 * connection string parsed by ConnectionStringParser. When a value is missing they assert and
 * return null or a neutral result, and they do not throw. The few that edit connection strings
 * parse them, change one parameter and serialise them again.
 */
using CYRINO.OgcApi.Models;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Special;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.MapApi.Properties;
using BriveVik.Common.Web;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using DeadPolylineLayer = BriveVik.Maps.Providers.SHP.Layer.Special.DeadPolylineLayer;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal
{
	static class PhysicalMapHelper
	{
		/// <summary>
		/// A ShpLogicalLayer is dropped only when it is an additional layer that has no styles. Any
		/// other kind of layer triggers an assertion but is still included.
		/// </summary>
		public static bool ShouldIncludeLayer(ILogicalLayer logicalLayer, LayerUsage layerUsage)
		{
			if (!(logicalLayer is ShpLogicalLayer shpLogicalLayer))
			{
				TraceHelper.Assert(false);
				return true;
			}

			if (IsAdditionalLayer(shpLogicalLayer, layerUsage)
				&& !shpLogicalLayer.HasStyles())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Labels und Areatext vom Ebenentyp Text werden nur in eigenständigen Ebenen
		/// zusätzlich zur Punktlayer erzeugt.
		/// </summary>
		private static bool IsAdditionalLayer(ILogicalLayer logicalLayer, LayerUsage layerUsage)
		{            
			// A point layer counts as additional only when used for labels. Areatext and
			// dead-border layers count as additional whatever their usage.
			if (logicalLayer is ILogicalPointLayer && layerUsage == LayerUsage.Labels)
				return true;

			if (logicalLayer is ILogicalAreatextLayer
				|| logicalLayer is ILogicalDeadBorderLayer)
				return true;

			return false;
		}

		/// <summary>
		/// Returns the first LayerCaption value. If there is none, it asserts and returns null.
		/// </summary>
		public static string GetDefaultLayerCaption(string connectionString)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(connectionString);
			if (ArgumentParser.TryGetFirstValue(parameters, "LayerCaption", out string layerCaption))
				return layerCaption;

			TraceHelper.Assert(false, "Der Connection-String spezifiziert keinen Ebenennamen");
			/* Dies ist kein Fehler, der den Abbruch der Konvertierung rechtfertigt.
			   Die Route wird mit anderem Namen / ohne Logging abgelegt. */
			return null;
		}

		public static string GetEntityName(string connectionString)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(connectionString);
			if (ArgumentParser.TryGetFirstValue(parameters, "EntityName", out string entityName))
				return entityName;

			return null;
		}

		public static LayerUsage GetUsage(string connectionString)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(connectionString);
			// The TryGetFirstValue result is ignored, so a missing Usage passes the out value on
			// to FromString.
			ArgumentParser.TryGetFirstValue(parameters, "Usage", out string usage);

			LayerUsage layerUsage = LayerUsageExtensions.FromString(usage);
			return layerUsage;
		}

		/// <summary>
		/// A layer that isn't an OgrPhysicalLayer is asserted and treated as operative. Otherwise
		/// only the Usage value Operative counts.
		/// </summary>
		public static bool IsOperativeLayer(IPhysicalLayer pl)
		{
			if (!(pl is OgrPhysicalLayer ogrPhysicalLayer))
			{
				TraceHelper.Assert(false);
				return true;
			}

			LayerUsage layerUsage = GetUsage(ogrPhysicalLayer.ConnectionString);
			return layerUsage == LayerUsage.Operative;

		}

		/// <summary>
		/// Zwischenlösung. Ui beachtet nicht den Layer-Typ der Vorlagen-Ebenen.
		/// UDs sind in der Vorlagen-Suite Polylinie oder Polygon
		/// </summary>
		public static Type ToNonoperativeType(Type t, LayerUsage usage)
		{
			if (t == typeof(PolylineLayer))
			{
				if (usage == LayerUsage.Topography)
					return typeof(TopoPolylineLayer);
				else
					return typeof(DeadPolylineLayer);
			}

			if (t == typeof(PolygonLayer))
			{
				if (usage == LayerUsage.Topography)
					return typeof(TopoPolygonLayer);
				else
					return typeof(PolygonLayer); // Region hat dieselben Eigenschaften wie Polygon
			}

			return t;
		}

		/// <summary>
		/// Keys are matched case-insensitively against the current column caption in
		/// InitializeColumn.
		/// </summary>
		private static Dictionary<string, string> OverriddenColumnCaptions = new Dictionary<string, string>
		{
			{ "key", Properties.Resources.Col_Caption_Key },
			{ "name", Properties.Resources.Col_Caption_Name },
			{ "category", Properties.Resources.Col_Caption_Category },
			{ "left_key", Properties.Resources.Col_Caption_Key_Left },
			{ "right_key", Properties.Resources.Col_Caption_Key_Right },
		};

		/// <summary>
		/// A null map passes a null connection string to Parse. A missing KeyColumn asserts and
		/// returns null.
		/// </summary>
		public static string GetDefaultKeyColumn(IPhysicalMap pm)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(pm?.ConnectionString);
			if (ArgumentParser.TryGetFirstValue(parameters, "KeyColumn", out string keyColumn))
				return keyColumn;

			TraceHelper.Assert(false, "Der Connection-String spezifiziert keine Schlüsselspalte");

			/* Dies ist kein Fehler, der den Abbruch der Konvertierung rechtfertigt.
			   Die Route wird mit anderem Namen / ohne Logging abgelegt. */
			return null;
		}

		public static string GetDefaultNameColumn(IPhysicalMap pm)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(pm?.ConnectionString);
			if (ArgumentParser.TryGetFirstValue(parameters, "NameColumn", out string nameColumn))
				return nameColumn;

			TraceHelper.Assert(false, "Der Connection-String spezifiziert keinen Namensspalte");

			/* Dies ist kein Fehler, der den Abbruch der Konvertierung rechtfertigt.
			   Die Route wird ohne Namen abgelegt. */
			return null;
		}

		/// <summary>
		/// The results are "thematic" → the resource name plus "/", "default" → null, other names →
		/// initial caps plus "/" (for example "strom" → "Strom/"), and null or empty →
		/// string.Empty. The comparisons are case-sensitive. GetPath treats null and empty the same
		/// way.
		/// </summary>
		public static string GetPathPrefix(string category)
		{
			if (category == "thematic")
				/* 'Kategorie Thematik' Daten erhalten einen Unterordner */
				return Properties.Resources.CatThematic + "/";

			if (category == "default")
				/* 'Kategorie Default' Daten erhalten keinen Unterordner */
				return null;

			if (!string.IsNullOrEmpty(category))
				/* Kategoriename (z.B. VersorgungAllgemein, ThematicStrom bzw. frei vergebener Name)
				 * wird direkt als Dir-Ebene übernommen */
				return category.ToInitialCaps() + "/";

			return string.Empty;
		}

		/// <summary>
		/// The version, style caption and map title are appended only while the path is non-empty,
		/// and each is URL-encoded. For example, Path "roads", VersionText "v 2", no style caption,
		/// MapTitle "Net" and prefix "Strom/" give "Strom/roads/v+2/Net". An empty collection path
		/// yields just the prefix.
		/// </summary>
		public static string GetPath(BaseCollection collection, string styleCaption, string pathPrefix)
		{
			string path = collection.Path;
			if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(collection.VersionText))
				path += "/" + HttpUtility.UrlEncode(collection.VersionText);

			if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(styleCaption))
				path += "/" + HttpUtility.UrlEncode(styleCaption);

			if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(collection.MapTitle))
				path += "/" + HttpUtility.UrlEncode(collection.MapTitle);

			if (!string.IsNullOrEmpty(pathPrefix))
			{
				path = pathPrefix + path;
			}

			return path;
		}

		/// <summary>
		/// A bound that is null or zero is not written. Min greater than Max only asserts and both
		/// values are still set.
		/// </summary>
		public static void SetScaleLimits(this Dictionary<string, List<string>> parameters, ScaleDenominator scaleDenominator)
		{
			if (scaleDenominator == null)
				return;

			if (scaleDenominator.Min != null
				&& scaleDenominator.Max != null)
				TraceHelper.Assert(scaleDenominator.Min <= scaleDenominator.Max);

			if (scaleDenominator.Min != null && scaleDenominator.Min != 0)
				ArgumentParser.Set(parameters, "ScaleMin", scaleDenominator.Min.Value);
			if (scaleDenominator.Max != null && scaleDenominator.Max != 0)
				ArgumentParser.Set(parameters, "ScaleMax", scaleDenominator.Max.Value);
		}

		public static void SetZOrder(this Dictionary<string, List<string>> parameters, int? zOrder)
		{
			if (zOrder.HasValue)
				ArgumentParser.Set(parameters, "ZOrder", zOrder.Value);
		}

		public static void SetAttribution(this Dictionary<string, List<string>> parameters, string attribution)
		{
			if (!string.IsNullOrEmpty(attribution))
				ArgumentParser.Set(parameters, "Attribution", attribution);
		}

		/// <summary>
		/// Only the first bbox is used, and only when the CRS string is exactly CRS84. Any other
		/// CRS sets nothing. A first bbox without exactly four values, such as a six-value 3D box,
		/// throws. Values are written with XmlConvert so they are culture-invariant, for example
		/// 5.9,47.3,10.5,55.1.
		/// </summary>
		public static void SetBoundingBox(Dictionary<string, List<string>> parameters, Extent extent)
		{
			if (extent?.Spatial == null)
				return;

			var spatialData = extent.Spatial;
			if (spatialData.Bbox == null)
				return;

			if (spatialData.Crs != "http://www.opengis.net/def/crs/OGC/1.3/CRS84")
				return;

			double[] aBBox = spatialData.Bbox.FirstOrDefault();
			if (aBBox == null)
				return;

			if (aBBox.Length != 4)
				throw new ArgumentException("2895046803: Ungültige Bounding-Box in den Metadaten der Map-API");

			string[] aBBoxString = aBBox.Select(_c => XmlConvert.ToString(_c)).ToArray();
			ArgumentParser.Set(parameters, "BBox", aBBoxString[0] + "," + aBBoxString[1] + "," + aBBoxString[2] + "," + aBBoxString[3]);
		}

		/// <summary>
		/// Pflichtfelder überprüfen und 'fehlende' Felder ergänzen
		/// </summary>
		public static void SetMissingData(FeatureCollection collection)
		{
			if (string.IsNullOrEmpty(collection.Id))
				throw new Exception("4347432730: Metadatenfehler in der Map-API: Collection-Eintrag ohne Id");

			if (string.IsNullOrEmpty(collection.Title))
			{
				TraceHelper.Assert(false, "Metadatenfehler in der Map-API: Collection-Eintrag ohne Title");
				collection.Title = collection.Id;
			}

			if (string.IsNullOrEmpty(collection.MapTitle))
			{
				TraceHelper.Assert(false, "Metadatenfehler in der Map-API: Collection-Eintrag ohne MapTitle");
				collection.MapTitle = RemoveUnderlineSuffix(collection.Title);
			}
		}

		/// <summary>
		/// Entfernt ein Suffix aus Unterstrich und ASCII-Buchstabe (z.B. _a, _b, _A).
		/// </summary>
		private static string RemoveUnderlineSuffix(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return input;
			}

			if (input.Length > 2
				&& input[input.Length - 2] == '_'
				&& char.IsLetter(input[input.Length - 1])
				&& input[input.Length - 1] < 128)
			{
				return input.Substring(0, input.Length - 2);
			}

			return input;
		}

		/// <summary>
		/// Returns null when there is at most one style, so single-style collections get no style
		/// segment from GetPath. Otherwise it prefers the style Title and falls back to the Id.
		/// </summary>
		public static string GetStyleCaption(MapApiExtensionMethods.StyleLink styleLink, int styleCount)
		{
			if (styleCount <= 1
				|| styleLink == null
				|| styleLink.Style?.Id == null)
				return null;

			return (string)(styleLink.Style.Title ?? (LocalizableString)styleLink.Style.Id);
		}

		/// <summary>
		/// A null URL returns null before the service provider is checked. The download goes
		/// through the shared DownloadCache, and each client it creates gets a freshly fetched
		/// bearer token and accepts only application/xml. An invalid cache result returns null, and
		/// a valid one is read as UTF-8 text.
		/// </summary>
		public static async Task<string> GetStyleContentAsync(string styleUrl, IServiceProvider serviceProvider)
		{
			if (styleUrl == null)
			{
				return null;
			}

			if (serviceProvider == null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			DownloadCacheArgs cacheArgs = new DownloadCacheArgs
			{
				ClientFactory = () =>
				{
					var client = RequestHelper.CreateDefaultHttpClient();
					var token = TokenProvider.GetToken(serviceProvider);
					if (!string.IsNullOrEmpty(token))
					{
						client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
					}

					// Einschränken der Content-Types
					client.DefaultRequestHeaders.Accept.Clear();
					client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/xml"));
					return client;
				},
				DefaultFileExtension = ".xml"
			};

			DownloadCacheResult localCopy = await DownloadCache.Instance.DownloadAsync(styleUrl, cacheArgs).ConfigureAwait(false);
			if (localCopy.IsValid)
			{
				return File.ReadAllText(localCopy.Filename, Encoding.UTF8);
			}

			return null;
		}

		public static void SpecialInitializeLogicalLayer(ILogicalLayer logicalLayer)
		{
			if (logicalLayer is TextLayer tl)
			{
				/* Die Bevorzugung von Textwiedergaben bei der Platzierung führt bei mehreren
				 * Platzierungsobjekten vom Typ Text zu problematischen Verklumpungen. */
				tl.RespectTextsForParentPlacement = false;
			}
		}

		/// <summary>
		/// At most one override can match, because the keys differ case-insensitively. A caption
		/// with no override is converted to initial caps.
		/// </summary>
		public static void InitializeColumn(DataColumn column)
		{
			bool bSpecificColumnCaption = false;
			foreach (KeyValuePair<string, string> kvp in OverriddenColumnCaptions)
			{
				if (string.Equals(column.Caption, kvp.Key, StringComparison.InvariantCultureIgnoreCase))
				{
					column.Caption = kvp.Value;
					bSpecificColumnCaption = true;
				}
			}

			if (!bSpecificColumnCaption)
				column.Caption = column.Caption.ToInitialCaps();
		}

		/// <summary>
		/// Setzt bei den Ebenen mit Datenquelle, deren Nutzungsart von includeLayer
		/// akzeptiert wird, Unique auf den Wert von bUnique.
		/// </summary>
		public static void MarkContainedLayersAsUnique(this List<string> connectionStrings, bool bUnique, Predicate<LayerUsage> includeLayer)
		{
			for (int i = 0; i < connectionStrings.Count; ++i)
				connectionStrings[i] = MarkContainedLayersAsUnique(connectionStrings[i], bUnique, includeLayer);
		}

		/// <summary>
		/// Unchanged is returned when there is no DSN, no Usage, or when the predicate rejects the
		/// usage. A null predicate accepts every usage. Otherwise Unique is set to "True" or
		/// "False" and the parameters are serialised again.
		/// </summary>
		public static string MarkContainedLayersAsUnique(string connectionString, bool bUnique, Predicate<LayerUsage> includeLayer)
		{
			ArgumentDictionary parameters = ConnectionStringParser.Parse(connectionString);
			if (!ArgumentParser.TryGetFirstValue(parameters, "DSN", out string _))
				/* Nur Layer mit Dateipfad überprüfen.
				 * Manche Layer haben z.B. keinen Zugriff auf die Quelle */
				return connectionString;

			string layerUsage = ArgumentParser.GetFirstValue(parameters, "Usage");
			if (layerUsage == null)
			{
				return connectionString;
			}

			LayerUsage usage = LayerUsageExtensions.FromString(layerUsage);
			if (includeLayer != null)
			{
				if (!includeLayer(usage))
					return connectionString;
			}

			// Sets "Unique" to the value of bUnique.
			ArgumentParser.Set(parameters, "Unique", bUnique.ToString());
			connectionString = ConnectionStringParser.ToString(parameters);
			return connectionString;
		}

		/// <summary>
		/// Abhängig von der Nutzungsart (Nutzungsart == Topographie)
		/// werden entsprechende Templates in der Layer instanziiert
		/// </summary>
		public static void SetStyleGeneratorHints(string connectionString, ILogicalLayer ll)
		{
			if (!(ll is ShpLogicalLayer logicalLayer))
				return;

			if (!(logicalLayer.StyleGenerator is TemplateStyleGenerator templateStyleGenerator))
				return;

			LayerUsage layerUsage = GetUsage(connectionString);
			if (layerUsage == LayerUsage.Topography)
			{
				templateStyleGenerator.HintTopographicIcons = true;
			}
		}

		/// <summary>
		/// Splits at the last slash. "Strom/roads/v1" gives ("Strom/roads", "v1"), "roads" gives
		/// ("", "roads"), and "a/" gives ("a", "").
		/// </summary>
		public static (string, string) SplitPath(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			int index = path.LastIndexOf('/');
			if (index < 0)
			{
				return (string.Empty, path);
			}
			else
			{
				return (path.Substring(0, index), path.Substring(index + 1));
			}
		}
	}
}
