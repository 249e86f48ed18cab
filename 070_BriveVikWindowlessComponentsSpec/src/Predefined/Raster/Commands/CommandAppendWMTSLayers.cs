/*
 * Asks the user for a WMTS base URL, downloads and parses its capabilities document, and registers
 * one predefined tile service for each layer and tile matrix set that can be fully described.
 * OnExecute calls AskServiceUri and then GetServices. GetServices builds the capabilities request,
 * fetches it through GetCapabilitesXml, pairs each layer with its matrix sets via
 * GetTileMatrixSets, and lets ReadTileMatrixSet derive projection, bounds, zoom range and URL
 * macros. A candidate is kept only when no '{' placeholder remains in its URL, its projection is
 * known and its bounds are not empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.OgcApi.Wmts.Helper;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands
{
	public class CommandAppendWMTSLayers : Command
	{
		public static string DefaultText = Raster_Commands_Resources.CommandAppendWMTSLayersText;

		public CommandAppendWMTSLayers() : base(DefaultText)
		{
		}

		private string AskServiceUri()
		{
			var dialog = new InputBoxDialog();
			dialog.Question = @"Basis-URL des WMTS-Service (ohne Parameter):";
			string lastUsedUri = "http://sg.geodatenzentrum.de/wmts_webatlasde.light";
			// Prefills the box with the URL stored by the last successful run, or with the
			// built-in default when none is stored.
			dialog.Value = Common.Registry.Registry.Default.ReadValue("Settings", "Last_Wmts_URI", lastUsedUri);
			bool hasInvalidUri;
			do
			{
				if(dialog.ShowDialog() != DialogResult.OK)
				{
					return null;
				}
				// TrimEnd removes every trailing '?', so an entry like "base?" is accepted as
				// "base"; a '?' anywhere else means parameters were given, and the user is asked
				// again.
				if(dialog.Value.EndsWith(@"?"))
				{
					dialog.Value = dialog.Value.TrimEnd('?');
				}
				hasInvalidUri = dialog.Value.Contains('?');
				if(hasInvalidUri)
				{
					MessageBox.Show(@"Bitte geben Sie die Basis-URI des WMTS-Service OHNE Parameter an");
				}
			}
			while(hasInvalidUri);
			// The URL is stored only after it passes the check, never when the dialog is
			// cancelled.
			Common.Registry.Registry.Default.WriteValue("Settings", "Last_Wmts_URI", dialog.Value);
			return dialog.Value;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			base.OnExecute(executeArgs);
			ServiceBaseURI = AskServiceUri();
			// A cancelled dialog returns null and ends the command before anything is downloaded.
			if(string.IsNullOrEmpty(ServiceBaseURI))
			{
				return;
			}
			int count = 0;
			var services = GetServices(ServiceBaseURI);
			foreach(var service in services)
			{
				PredefinedWmtsServices.Instance.ExternalAddService(service);
				count++;
			}
			// The message is shown even when the count is 0, for example when the download failed.
			MessageBox.Show(executeArgs.GetParentWindow(), string.Format("{0} WMTS-Services hinzugefügt.", count));
		}

		/// <summary>
		/// Every exception from downloading or parsing is caught, and the same document object is
		/// returned in both paths, possibly unfilled. A failure therefore shows up only as a
		/// document that yields no services.
		/// </summary>
		private static WmtsCapabilitiesDocument GetCapabilitesXml(string capabilitiesRequest)
		{
			var cap = new WmtsCapabilitiesDocument();
			try
			{
				using(var client = Common.Web.RequestHelper.CreateDefaultWebClient())
				{
					byte[] data = client.DownloadData(capabilitiesRequest);

					using(var stream = new MemoryStream(data))
					{
						cap.Open(stream);
					}
				}
			}
			catch
			{
				return cap;
			}
			return cap;
		}

		public string ServiceBaseURI { get; set; }

		private static bool IsCapabilitiesResultUri(string serviceUri)
		{
			// The check ignores case, so a URI ending in ".XML" is treated as a ready-made
			// capabilities file and fetched as is.
			return serviceUri.ToLower().EndsWith(".xml");
		}

		private static string GetCapabilitiesRequest(string serviceUri)
		{
			if(IsCapabilitiesResultUri(serviceUri))
			{
				return serviceUri;
			}
			// Example: "base" becomes "base?request=GetCapabilities&service=wmts".
			return string.Format("{0}?request=GetCapabilities&service=wmts", serviceUri);
		}

		private static RectangleF GetBoundingBoxForTileMatrix(WmtsCapabilitiesDocumentTileMatrix tileMatrix, double metersPerUnit, int zoomlevel)
		{
			// Only a matrix whose MatrixWidth and MatrixHeight both equal 2^zoomlevel yields bounds;
			// at zoomlevel 0 both must be 1, otherwise the result is empty.
			int zoomlevelPow = 1 << zoomlevel;
			if(tileMatrix.MatrixWidth != zoomlevelPow || tileMatrix.MatrixHeight != zoomlevelPow)
			{
				return RectangleF.Empty;
			}
			// A zero scale denominator, tile width or matrix height gives empty bounds instead of
			// a division result.
			if((tileMatrix.ScaleDenominator != 0) && (tileMatrix.TileWidth != 0 && tileMatrix.MatrixHeight != 0 && tileMatrix.TileWidth != 0 && tileMatrix.MatrixHeight != 0))
			{
				// The scale denominator is multiplied by the 0.28 mm standard rendering pixel to
				// give meters per pixel, then converted to map units. Example: 559082264 × 0.00028
				// ≈ 156543 m per pixel, and a 256-pixel tile spans about 40075017 m.
				double metersPer1PxAt1To1OnScreen = (tileMatrix.ScaleDenominator * 0.00028 /* meter per pixel */) / metersPerUnit;
				double widthInMapUnits = tileMatrix.TileWidth * metersPer1PxAt1To1OnScreen;
				double heightInMapUnits = tileMatrix.TileHeight * metersPer1PxAt1To1OnScreen;
				// expo equals the matrix width in tiles checked above, so maxX is the right edge
				// of the whole matrix.
				int expo = 1 << zoomlevel;
				double maxX = tileMatrix.TopLeftCorner.X + expo * widthInMapUnits;
				double minY = tileMatrix.TopLeftCorner.Y - expo * heightInMapUnits;
				// The top Y is larger than minY, so the raw rectangle has negative height;
				// GetNormalized reorders the edges.
				RectangleF rc = RectangleF.FromLTRB((float)tileMatrix.TopLeftCorner.X, (float)tileMatrix.TopLeftCorner.Y, (float)maxX, (float)minY);
				return rc.GetNormalized();
			}
			return RectangleF.Empty;
		}

		public static List<PredefinedWmtsService> GetServices(string serviceUri)
		{
			var services = new List<PredefinedWmtsService>();

			var capDoc = GetCapabilitesXml(GetCapabilitiesRequest(serviceUri));
			if(capDoc == null)
			{
				return services;
			}

			foreach(var layer in capDoc.Layers)
			{
				{
					string getTileUrlScheme = null;
					// Without a resource URL a key-value GetTile template is built from the base
					// URI. That is impossible when the URI names a static .xml file, so such a
					// layer is skipped.
					if(string.IsNullOrEmpty(layer.ResourceUrl))
					{
						if(IsCapabilitiesResultUri(serviceUri))
						{
							continue;
						}

						getTileUrlScheme = serviceUri +
							           "?request=GetTile&service=wmts&Layer={Layer}&Format={Format}&Style={Style}&TileMatrixSet={TileMatrixSet}&TileMatrix={TileMatrix}&TileRow={TileRow}&TileCol={TileCol}";
					}
					else
					{
						getTileUrlScheme = OGCToLtConverter.GetLtFormattedUrl(layer, null);
					}
					if(!string.IsNullOrEmpty(getTileUrlScheme))
					{
						// The int.MaxValue and int.MinValue sentinels mean "no zoom level found";
						// the service keeps its own defaults unless they change.
						int minZoomlevel = int.MaxValue;
						int maxZoomlevel = int.MinValue;
						var ltFormattedUrl = getTileUrlScheme;
						var tileMatrixSets = GetTileMatrixSets(layer, capDoc);
						foreach(var tileMatrixSet in tileMatrixSets)
						{
							// Each matrix set gets its own TileSystem, so one layer can produce
							// several services, one per supported projection.
							TileSystem ts = new TileSystem();
							ts.Bounds = layer.ProjectedBounds;
							var defs = ReadTileMatrixSet(tileMatrixSet, layer, ref ltFormattedUrl, ts, ref minZoomlevel, ref maxZoomlevel);
							if(defs != null)
							{
								ts.Bounds = defs.Bounds;
								ts.ProjectionSettings = defs.ProjectionSettings;
								ts.TilePixelSize = defs.TileWidth;
								minZoomlevel = defs.MinZoomlevel;
								maxZoomlevel = defs.MaxZoomlevel;
								string url = ltFormattedUrl;
								url = url.Replace(@"{TileMatrix}", defs.TileMatrixMacroValue);
								url = url.Replace(@"{TileMatrixSet}", defs.TileMatrixSetMacroValue);
								// A URL that still contains '{' after substitution is rejected, so
								// only templates whose remaining macros use another form, such as
								// the [Z] macro built here, are kept.
								if(!url.Contains('{'))
								{
									if(ts != null && ts.ProjectionSettings != null)
									{
										if(!ts.Bounds.IsEmpty)
										{
											var service = new PredefinedWmtsService();
											service.TileSystem = ts;

											// The caption reads "Title (EPSG n)", with "Ebene"
											// standing in for a missing title.
											service.Caption = string.Format("{0} ({1})", (layer.Title == null) ? @"Ebene" : layer.Title, defs.Description);
											service.GetImageUrlScheme = url;
											if(minZoomlevel != int.MaxValue)
											{
												service.MinZoomlevel = minZoomlevel;
											}
											if(maxZoomlevel != int.MinValue)
											{
												service.MaxZoomlevel = maxZoomlevel;
											}

											services.Add(service);

										}
									}
								}
							}
						}
					}
				}
			}
			return services;
		}

		/// <summary>
		/// Yields sets in the order of the layer's IDs. An ID matching several sets yields each of
		/// them, and an ID matching none is skipped.
		/// </summary>
		private static IEnumerable<WmtsCapabilitiesDocumentTileMatrixSet> GetTileMatrixSets(WmtsCapabilitiesDocumentLayer layer, WmtsCapabilitiesDocument doc)
		{
			foreach(string tmsLink in layer.TileMatrixSetIDs)
			{
				foreach(var tms in doc.TileMatrixSets)
				{
					if(tms.ID == tmsLink)
					{
						yield return tms;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the set has no ID, its CRS gives no spatial reference, its matrices
		/// differ in tile width, no bounds can be derived, or no matrix ID fits a known zoom
		/// pattern.
		/// </summary>
		private static TileMatrixSetDefs ReadTileMatrixSet(
			WmtsCapabilitiesDocumentTileMatrixSet tileMatrixSet,
			WmtsCapabilitiesDocumentLayer layer,
			ref string resUrl,
			TileSystem ts,
			ref int minZoomlevel,
			ref int maxZoomlevel)
		{
			if(tileMatrixSet.ID == null)
			{
				return null;
			}
			var defs = new TileMatrixSetDefs();
			defs.TileMatrixSetMacroValue = HtmlEncoderHelper.HtmlEncodeParam(tileMatrixSet.ID);
			string srs = tileMatrixSet.SupportedCRs;

			var spatialReference = BriveVik.Maps.Providers.OgcApi.Wmts.Helper.SpatialReferenceExtractor.GetSpatialReference(srs);
			if(spatialReference == null)
			{
				return null;
			}
			defs.ProjectionSettings = spatialReference;

			defs.Description = string.Format("EPSG {0}", BriveVik.Maps.Providers.OgcApi.Wmts.Helper.SpatialReferenceExtractor.GetEpsg(srs));
			PointF ctr = PointF.Empty;
			// Bounds fall back in order: projected bounds of the set, then of the layer, then the
			// WGS84 bounds of the layer or the set, transformed into the set's projection.
			defs.Bounds = tileMatrixSet.ProjectedBounds;
			if(defs.Bounds.IsEmpty)
			{
				defs.Bounds = layer.ProjectedBounds;
			}
			if(!defs.Bounds.IsEmpty)
			{
				ctr = defs.Bounds.GetCenter();
			}
			bool isLatLon = ProjectionComparer.Instance.Equals(SpatialReference.LatLonWGS84, defs.ProjectionSettings);
			if(defs.Bounds.IsEmpty)
			{
				var bb = layer.LatLonBounds;
				if(bb.IsEmpty)
				{
					bb = tileMatrixSet.LatLonBounds;
				}
				if(bb != RectangleF.Empty)
				{
					var pn = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, defs.ProjectionSettings);
					defs.Bounds = pn.TransformBounds(bb);
					if(ctr.IsEmpty)
					{
						ctr = pn.Transform(bb.GetCenter());
					}
				}
			}
			int? lastWidth = null;
			int zoomlevel = 0;
			foreach(var tms in tileMatrixSet.TileMatrices)
			{
				string id = tms.ID;
				// z is the matrix's position in the list and serves as its zoom level whatever its
				// ID says.
				var z = zoomlevel++;
				if(id == null)
				{
					defs.TileMatrixMacroValue = string.Format("{0}:[Z]", id);
				}
				else if(string.Equals(id, string.Format("{0}:{1}", id, zoomlevel - 1), StringComparison.InvariantCultureIgnoreCase))
				{
					defs.TileMatrixMacroValue = string.Format("{0}:[Z]", id);
				}
				else if(id.EndsWith(@":" + (zoomlevel - 1)))
				{
					string pattern = @":" + (zoomlevel - 1);
					int idxPattern = id.LastIndexOf(pattern);
					if(idxPattern >= 0)
					{
						defs.TileMatrixMacroValue = string.Format("{0}:[Z]", id.Substring(0, idxPattern));
					}
				}
				else if(string.Equals(id, (zoomlevel - 1).ToString()))
				{
					defs.TileMatrixMacroValue = "[Z]";
				}
				if(defs.TileMatrixMacroValue != null)
				{
					defs.TileMatrixMacroValue = HtmlEncoderHelper.HtmlEncodeParam(defs.TileMatrixMacroValue);
				}
				defs.MinZoomlevel = Math.Min(defs.MinZoomlevel, z);
				defs.MaxZoomlevel = Math.Max(defs.MaxZoomlevel, z);
				defs.TileWidth = tms.TileWidth;

				// Every matrix in a set must share one tile width; a single mismatch rejects the
				// whole set.
				if(lastWidth != null && lastWidth != defs.TileWidth)
				{
					return null;
				}
				lastWidth = defs.TileWidth;

				// Only the first matrix (zoom 0) is used to compute bounds, and its result
				// replaces the bounds found so far.
				if(zoomlevel == 1)
				{
					PointF chkCtr = PointF.Empty;
					if(!defs.Bounds.IsEmpty)
					{
						chkCtr = defs.Bounds.GetCenter();
					}
					else
					{
						// Without bounds, the WGS84 point (0, 0) is transformed and used as the
						// centre.
						chkCtr = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, defs.ProjectionSettings).Transform(chkCtr);
					}
					var dpm = DistanceCalculation.GetCoordinatesPerMeter(chkCtr, defs.ProjectionSettings).Average;
					// GetBoundingBoxForTileMatrix divides by this value as meters per map unit, so
					// the inverse of the coordinates-per-meter average is passed.
					double coordinatesPerMeter = 1.0 / dpm;
					defs.Bounds = GetBoundingBoxForTileMatrix(tms, coordinatesPerMeter, zoomlevel - 1);
				}
			}
			if(defs.Bounds.IsEmpty)
			{
				return null;
			}
			if(defs.TileMatrixMacroValue == null)
			{
				return null;
			}
			return defs;
		}

		private class TileMatrixSetDefs
		{
			public RectangleF Bounds;
			public SpatialReference ProjectionSettings;
			public string TileMatrixMacroValue;
			public string TileMatrixSetMacroValue;
			public string Description;
			/// <summary>
			/// These start as sentinels so that the first Math.Min and Math.Max take the first
			/// matrix's zoom level.
			/// </summary>
			public int MinZoomlevel = int.MaxValue;
			public int MaxZoomlevel = int.MinValue;
			public int TileWidth = 256;
			public int TileHeight = 256;
		}
	}
}
