/*
 * Opens a raster file through GDAL to read its size, geographic extent, coordinate system and TIFF
 * metadata, or to write one metadata item. All three public methods open through OpenRaster and
 * close the dataset in a finally block, so no native handle outlives a call. The read methods
 * return null when the file cannot be opened, while the write method throws OGRException instead.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.OGRWrapper.GeoTiff
{
    partial class GeoTiff
    {
        /// <summary>
        /// Liest Bildgröße, geographische Ausdehnung und Koordinatensystem eines GeoTIFF (oder null).
        /// </summary>
        public static GeoTiffInfos GetInfos(string filename)
        {
            IntPtr hDS = OpenRaster(filename, false);
            if (hDS == IntPtr.Zero)
                return null;
            try
            {
                var infos = new GeoTiffInfos();
                infos.Filename = filename;
                int w = NativeMethods.GDALGetRasterXSize(hDS);
                int h = NativeMethods.GDALGetRasterYSize(hDS);
                infos.ImageBounds = new Rectangle(0, 0, w, h);
                infos.Description = NativeMethods.PtrToUtf8(NativeMethods.GDALGetMetadataItem(hDS, NativeMethods.Utf8("TIFFTAG_IMAGEDESCRIPTION"), null));

                // GDALGetGeoTransform returns 0 (CE_None) on success. Without a geotransform,
                // GeographicBounds is left unset.
                var gt = new double[6];
                if (NativeMethods.GDALGetGeoTransform(hDS, gt) == 0)
                {
                    double x0 = gt[0], y0 = gt[3];
                    // gt holds origin X, pixel width, row rotation, origin Y, column rotation and
                    // pixel height. x1/y1 is the corner opposite the origin, at pixel (w, h).
                    // Example: gt = {1000, 10, 0, 5000, 0, -10}, w = 200, h = 100 gives x1 = 3000,
                    // y1 = 4000.
                    double x1 = gt[0] + w * gt[1] + h * gt[2];
                    double y1 = gt[3] + w * gt[4] + h * gt[5];
                    // Min/Max puts the corners in order because the pixel height is usually
                    // negative. The example above gives left 1000, top 4000, right 3000, bottom
                    // 5000.
                    infos.GeographicBounds = RectangleF.FromLTRB((float)Math.Min(x0, x1), (float)Math.Min(y0, y1), (float)Math.Max(x0, x1), (float)Math.Max(y0, y1));
                }

                string wkt = NativeMethods.PtrToUtf8(NativeMethods.GDALGetProjectionRef(hDS));
                // If no spatial reference can be built from the WKT, Proj4Params stays unset.
                IntPtr hSRS = NativeMethods.CreateSpatialReference(wkt);
                if (hSRS != IntPtr.Zero)
                {
                    infos.Proj4Params = Helper.Proj4StringToHashtable(NativeMethods.ExportToProj4(hSRS));
                    // Released only after its PROJ.4 text has been exported and parsed.
                    NativeMethods.OSRRelease(hSRS);
                }
                return infos;
            }
            finally
            {
                // Closing in finally releases the dataset even when a native call throws.
                NativeMethods.GDALClose(hDS);
            }
        }

        /// <summary>
        /// Liest ein Metadatum der Datei (oder null).
        /// </summary>
        public static string GetMetadata(string filename, string key)
        {
            IntPtr hDS = OpenRaster(filename, false);
            if (hDS == IntPtr.Zero)
                return null;
            try
            {
                // Reads from the default metadata domain (null domain argument).
                return NativeMethods.PtrToUtf8(NativeMethods.GDALGetMetadataItem(hDS, NativeMethods.Utf8(key), null));
            }
            finally
            {
                NativeMethods.GDALClose(hDS);
            }
        }

        /// <summary>
        /// Schreibt ein Metadatum in die Datei.
        /// </summary>
        public static void SetMetadata(string filename, string key, string value)
        {
            // Opened in update mode, because a read-only dataset cannot take new metadata.
            IntPtr hDS = OpenRaster(filename, true);
            if (hDS == IntPtr.Zero)
                throw new OGRException();
            try
            {
                NativeMethods.GDALSetMetadataItem(hDS, NativeMethods.Utf8(key), NativeMethods.Utf8(value), null);
            }
            finally
            {
                NativeMethods.GDALClose(hDS);
            }
        }

        /// <summary>
        /// Registers the drivers before every open, so callers need no separate setup step.
        /// </summary>
        private static IntPtr OpenRaster(string filename, bool update)
        {
            NativeMethods.OGRRegisterAll();
            // GDAL_OF_RASTER, read-only or update.
            uint flags = 0x02 | (update ? 0x01u : 0u);
            return NativeMethods.GDALOpenEx(NativeMethods.Utf8(filename), flags, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
