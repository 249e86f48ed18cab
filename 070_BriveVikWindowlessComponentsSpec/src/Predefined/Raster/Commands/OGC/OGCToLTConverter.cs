/*
 * Converts WMTS capabilities data into this library's tile URL template and tile system.
 * GetLtFormattedUrl rewrites a layer's tile URL into [X]/[Y]/[Z] placeholders and fills the other
 * macros from the layer. GetLtTileSystem accepts only a quadtree-shaped tile matrix set and
 * returns null for any other layout. It derives the projected bounds from the top matrix when the
 * set lists none.
 */
using System;
using System.Linq;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
    using BriveVik.Drawing;
    using BriveVik.Projection;

    public static class OGCToLtConverter
	{
		/// <summary>
		/// The WMTS standardized rendering pixel of 0.28 mm, in metres, used to turn scale
		/// denominators into ground size.
		/// </summary>
		const double StandardizedRenderingPixelSize = 0.00028;

		static string ResolveResourceUrlMacro(string resUrl, string macroName, string macroValue)
		{
			var m = "{" + macroName + "}";
			if (!resUrl.Contains(m))
				return resUrl;

			// A macro with no value is left in place; GetLtFormattedUrl later strips an unresolved
			// "&Style={Style}".
			if (string.IsNullOrEmpty(macroValue))
				return resUrl;

			resUrl = resUrl.Replace(m, HtmlEncoderHelper.HtmlEncodeParam(macroValue));
			return resUrl;
		}

		public static string GetLtFormattedUrl(WmtsCapabilitiesDocumentLayer wmtsLayer, string tileMatrixSetID)
		{
			var resUrl = wmtsLayer.TileUrl;
			if (resUrl == null)
				return null;


			if (!string.IsNullOrEmpty(resUrl))
			{
				// Upper-cases the first letter after each '{', so "{tileRow}" becomes "{TileRow}"
				// and matches the replacements below; a '{' in the last two characters is not
				// examined.
				for (var i = 0; i < resUrl.Length - 2; i++)
				{
					if (resUrl[i] == '{' && char.IsLower(resUrl[i + 1]))
					{
						resUrl = resUrl.Substring(0, i + 1) + char.ToUpper(resUrl[i + 1]) + resUrl.Substring(i + 2);
					}
				}
			}

			resUrl = resUrl.Replace("{TileRow}", "[Y]");
			resUrl = resUrl.Replace("{TileCol}", "[X]");
			resUrl = resUrl.Replace("{TileMatrix}", "[Z]");

			if (tileMatrixSetID != null)
				resUrl = ResolveResourceUrlMacro(resUrl, "TileMatrixSet", tileMatrixSetID);

			resUrl = ResolveResourceUrlMacro(resUrl, "Style", wmtsLayer.StyleID);
			resUrl = ResolveResourceUrlMacro(resUrl, "Format", wmtsLayer.ImageFormat);
			resUrl = ResolveResourceUrlMacro(resUrl, "Layer", wmtsLayer.ID);
			resUrl = ResolveResourceUrlMacro(resUrl, "Time", wmtsLayer.TimeID);

			// Removes the style parameter of the generated GetTile URL when no style id filled it.
			resUrl = resUrl.Replace("&Style={Style}", "");

			return resUrl;
		}

		public static TileSystem GetLtTileSystem(WmtsCapabilitiesDocumentTileMatrixSet wmtsTileMatrixSet)
		{
			var ret = new TileSystem();

			// A set naming the GoogleMapsCompatible well-known scale set maps straight to the
			// predefined VirtualEarth tile system without further checks.
			var wcsms = wmtsTileMatrixSet.WellKnownScaleSet;
			if (wcsms != null && wcsms.Contains("GoogleMapsCompatible"))
				return TileSystem.VirtualEarthTileSystem;

			var sc = wmtsTileMatrixSet.SupportedCRs;
			var srUnity = SpatialReferenceExtractor.GetSpatialReference(sc);
			if(srUnity==null)
			{
				return null;
			}
			ret.ProjectionSettings = srUnity;
			var epsg = SpatialReferenceExtractor.GetEpsg(sc);

			// The matrix with the smallest ID is taken as the top level and must have square
			// tiles, a single column and numeric id 0.
			var tm = wmtsTileMatrixSet.TileMatrices.WhereMin(_tm=>_tm.ID);
			if(tm==null)
			{
				return null;
			}

			if(tm.TileWidth!=tm.TileHeight)
			{
				return null;
			}

			if (tm.MatrixWidth != 1)
			{
				return null;
			}

			var nid = tm.NumericID; // e.g. "0"
			if (nid!=0) // ids müssen grundsätzlich ohne lücken aufsteigend und in allen Sets gleich sein
			{
				return null;
			}

				
			// ids müssen grundsätzlich ohne lücken aufsteigend und in allen Sets gleich sein
			foreach (var t2 in wmtsTileMatrixSet.TileMatrices)
			{
				var id = t2.NumericID;
				if (id< 0)
				{
					return null;
				}

				// auch die Matrix muss gleichförmig aufsteigen
				int estimatedRes = (int) Math.Pow(2, id);
				// Level n must be 2^n tiles wide and high, e.g. id 3 needs 8 × 8; any other layout
				// or a negative id rejects the set.
				if (t2.MatrixWidth != estimatedRes || t2.MatrixHeight != estimatedRes)
				{
					return null;
				}
			}

			var env = wmtsTileMatrixSet.ProjectedBounds;
			if (env.IsEmpty)
			{
				// we have no bounds, so we shall derive them from the ScalDenominator
				ret.TilePixelSize = tm.TileWidth;

				var p1 = tm.TopLeftCorner;
				// unityScale is metres per coordinate unit; EPSG 3857 or a value within 0.1 of 1
				// is treated as exactly metres.
				var unityScale = 1/DistanceCalculation.GetCoordinatesPerMeter(p1, srUnity).Average; // wir bestimmen den Faktor, der verschiedene UnityEinheiten in Meter überführt
				if (epsg == 3857 || Math.Abs(unityScale - 1) < 0.1) //mit deriver Anzeige wird zweiteres falsch, aber da ist eh alles kaputt
					unityScale = 1;

				// Example: scale denominator 559082264.03 × 0.00028 = 156543.03 m per pixel; with
				// 256-pixel tiles and one tile, the top level spans about 40075016 m.
				var singlePixelXMapSizeInUnit = (float) (tm.ScaleDenominator * StandardizedRenderingPixelSize / unityScale);
				var singlePixelYMapSizeInUnit = (float) (tm.ScaleDenominator * StandardizedRenderingPixelSize / unityScale);

				var tileXMapSize = (float) tm.MatrixWidth * tm.TileWidth * singlePixelXMapSizeInUnit;
				var tileYMapSize = (float) tm.MatrixHeight * tm.TileHeight * singlePixelYMapSizeInUnit;

				// The top-left corner is the upper edge, so the rectangle starts one tile height
				// below it.
				env = new RectangleF(p1.X, p1.Y - tileYMapSize, tileXMapSize, tileYMapSize);
			}


			ret.Bounds = env;
		    return ret;

		}

	}
}
