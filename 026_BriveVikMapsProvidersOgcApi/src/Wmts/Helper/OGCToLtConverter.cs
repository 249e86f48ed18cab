using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Projection;
using static System.Math;

namespace BriveVik.Maps.Providers.OgcApi.Wmts.Helper
{
    /// <summary>
    /// Converts an OGC::WMTS capabilities document to a known BriveVik object.
    /// </summary>
    public static class OGCToLtConverter
    {
        #region |  Constants  |
        /// <summary>
        /// Theoretically, you could use this value to generate tiles
        /// in the right magnification for an LCD panel. So, with the right
        /// looking glass and a good eye, you could measure the panel,
        /// and you would see the correct distances in the maps.
        /// </summary>
        private const double StandardizedRenderingPixelSize = 0.00028;
        #endregion

        /// <summary>
        /// A missing macro or an empty value leaves the placeholder in place, so a later step can
        /// still remove or see it.
        /// </summary>
        private static string ResolveResourceUrlMacro(string resUrl, string macroName, string macroValue)
        {
            var srch = "{" + macroName + "}";
            if (!resUrl.Contains(srch))
            {
                return resUrl;
            }
            if (string.IsNullOrEmpty(macroValue))
            {
                return resUrl;
            }
            // Percent-escaped, so an ampersand, quote or space in an identifier cannot break the
            // request; '.' is escaped as well, as before.
            resUrl = resUrl.Replace(srch, Uri.EscapeDataString(macroValue).Replace(".", "%2E"));
            return resUrl;
        }

        /// <summary>
        /// GetLtFormattedUrl
        /// </summary>
        /// <param name="wmtsLayer"></param>
        /// <param name="tileMatrixSetID"></param>
        /// <returns></returns>
        public static string GetLtFormattedUrl(WmtsCapabilitiesDocumentLayer wmtsLayer, string tileMatrixSetID)
        {
            var url = wmtsLayer.TileUrl;
            if (url == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(url))
            {
                // Capitalises the first letter after every '{', so "{tileRow}" matches the
                // replacements below. The loop stops before the last two characters.
                for (int i = 0; i < url.Length - 2; i++)
                {
                    if (url[i] == '{' && char.IsLower(url[i + 1]))
                    {
                        url = url.Substring(0, i + 1) + char.ToUpper(url[i + 1]) + url.Substring(i + 2);
                    }
                }
            }
            // A null TileUrl gives null above. Row, column and level map to the engine placeholders
            // [Y], [X] and [Z].
            url = url.Replace("{TileRow}", "[Y]");
            url = url.Replace("{TileCol}", "[X]");
            url = url.Replace("{TileMatrix}", "[Z]");
            if (tileMatrixSetID != null)
            {
                url = ResolveResourceUrlMacro(url, "TileMatrixSet", tileMatrixSetID);
            }
            url = ResolveResourceUrlMacro(url, "Style", wmtsLayer.StyleID);
            url = ResolveResourceUrlMacro(url, "Format", wmtsLayer.ImageFormat);
            url = ResolveResourceUrlMacro(url, "Layer", wmtsLayer.ID);
            url = ResolveResourceUrlMacro(url, "Time", wmtsLayer.TimeID);
            // Removes the KVP style parameter when the layer has no style, so no literal
            // placeholder is sent.
            url = url.Replace("&Style={Style}", "");
            return url;
        }

        /// <summary>
        /// LT TileSystem.
        /// This method reads the wanted key-value pairs and interpret is for a known LT TileSystem.
        /// Due to limitations of the LT TileSystem, not all OGC parameters are considered.
        /// The usage of unsupported OGC parameters lead to abort of this method and a return null value if the TileSystem cannot be understood.
        /// </summary>
        public static TileSystem GetLtTileSystem(WmtsCapabilitiesDocumentTileMatrixSet wmtsTileMatrixSet)
        {
            // Returns null for any grid this scheme cannot express: square tiles, and level n with
            // exactly 2^n by 2^n tiles starting at level 0.
            var tileSystem = new TileSystem();
            // some service providers report that GoogleMapsCompatible can be used in standard GoogleTileSystem
            var wellKnownScaleSet = wmtsTileMatrixSet.WellKnownScaleSet;
            if (wellKnownScaleSet != null && wellKnownScaleSet.Contains("GoogleMapsCompatible"))
            {
                // Short-circuits all checks below. It uses the engine's predefined scheme, not the
                // set's own matrices.
                return TileSystem.VirtualEarthTileSystem;
            }

            var suppCRS = wmtsTileMatrixSet.SupportedCRs;
            var spatialRef = SpatialReferenceExtractor.GetSpatialReference(suppCRS);
            if (spatialRef is null)
            {
                return null;
            }

            tileSystem.ProjectionSettings = spatialRef;

            var epsg = SpatialReferenceExtractor.GetEpsg(suppCRS);

            // determine the tile matrix with the lowest identifier
            var tm = (wmtsTileMatrixSet.TileMatrices as IEnumerable<WmtsCapabilitiesDocumentTileMatrix>).WhereMin(_tm => _tm.ID);
            if (tm == null)
            {
                return null;
            }
            // tiles must be square
            if (tm.TileWidth != tm.TileHeight)
            {
                return null;
            }
            // the lowest level must be a single tile wide
            if (tm.MatrixWidth != 1)
            {
                return null;
            }
            // the lowest level must be numbered zero
            if (tm.NumericID != 0)
            {
                return null;
            }

            foreach (WmtsCapabilitiesDocumentTileMatrix _tm in wmtsTileMatrixSet.TileMatrices)
            {
                var numID = _tm.NumericID;
                if (numID < 0)
                {
                    return null;
                }
                // Level 3 must be 8×8 tiles. Pow is exact for these powers of two.
                var exposition = (int)Pow(2, numID);
                if (_tm.MatrixWidth != exposition || _tm.MatrixHeight != exposition)
                {
                    return null;
                }
            }

            // extract bounds
            var r = wmtsTileMatrixSet.ProjectedBounds;
            if (r.IsEmpty)
            {
                // Derives the extent from level 0. Pixel size = ScaleDenominator × 0.00028 m. For
                // example, 559082264 × 0.00028 ≈ 156543 m per pixel, and 256 px gives about 40075
                // km.
                tileSystem.TilePixelSize = tm.TileWidth;
                var ul = tm.TopLeftCorner;
                var personalCoordinatesPerMeter = 1 / DistanceCalculation.GetCoordinatesPerMeter(ul, spatialRef).Average;
                // Values within 10% of one metre per unit are treated as metric, so the conversion
                // is skipped.
                if (epsg == 3857 || Abs(personalCoordinatesPerMeter - 1) < 0.1)
                {
                    personalCoordinatesPerMeter = 1.0;
                }
                var rotatedPixelSizeX = (float)((tm.ScaleDenominator * StandardizedRenderingPixelSize) / personalCoordinatesPerMeter);
                var rotatedPixelSizeY = (float)((tm.ScaleDenominator * StandardizedRenderingPixelSize) / personalCoordinatesPerMeter);
                var x = tm.MatrixWidth * tm.TileWidth * rotatedPixelSizeX;
                var height = tm.MatrixHeight * tm.TileHeight * rotatedPixelSizeY;
                // TopLeftCorner is the upper-left corner, so the rectangle origin is moved down by
                // the height.
                r = new RectangleF(ul.X, ul.Y - height, x, height);
            }
            tileSystem.Bounds = r;
            return tileSystem;
        }



    }

}
