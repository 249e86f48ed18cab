/*
 * Writes RGB images into a newly created GeoTIFF through GDAL, and converts an RGB TIFF into a
 * 256-colour paletted one. Initialize creates the three-band byte dataset and stores it in
 * m_pDataset. AddBitmap then writes bitmaps into it row by row through WriteRow, and the
 * resolution setters write TIFF resolution tags to the same dataset. Until a dataset exists,
 * AddBitmap throws ObjectDisposedException and the setters only store their values. RgbToPct needs
 * no instance and works from file to file.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;

namespace BriveVik.OGRWrapper.GeoTiff
{
    partial class TiffCreator
    {
        /// <summary>
        /// Dots per inch written as TIFF resolution tags; 96 until a setter changes it.
        /// </summary>
        private float m_horizontalResolution = 96f;
        private float m_verticalResolution = 96f;

        /// <summary>
        /// Legt eine RGB-TIFF-Datei der Größe <paramref name="s"/> an; ohne Blockgröße wird in Streifen geschrieben.
        /// </summary>
        private unsafe void Initialize(string filename, Size s, Size blockSize)
        {
            NativeMethods.OGRRegisterAll();
            IntPtr hDriver = NativeMethods.GDALGetDriverByName(NativeMethods.Utf8("GTiff"));
            IntPtr options = IntPtr.Zero;
            if (!blockSize.IsEmpty)
            {
                // CSLSetNameValue may reallocate the list, so its result replaces options each
                // time. An empty blockSize adds no tiling options, and the file is written in
                // strips.
                options = NativeMethods.CSLSetNameValue(options, NativeMethods.Utf8("TILED"), NativeMethods.Utf8("YES"));
                options = NativeMethods.CSLSetNameValue(options, NativeMethods.Utf8("BLOCKXSIZE"), NativeMethods.Utf8(blockSize.Width.ToString()));
                options = NativeMethods.CSLSetNameValue(options, NativeMethods.Utf8("BLOCKYSIZE"), NativeMethods.Utf8(blockSize.Height.ToString()));
            }
            // Asks the GTiff driver to also write a .tfw world file beside the image.
            if (GeoTiff.WriteTfw)
                options = NativeMethods.CSLSetNameValue(options, NativeMethods.Utf8("TFW"), NativeMethods.Utf8("YES"));
            try
            {
                // 3 bands of GDT_Byte.
                IntPtr hDS = NativeMethods.GDALCreate(hDriver, NativeMethods.Utf8(filename), s.Width, s.Height, 3, 1, options);
                if (hDS == IntPtr.Zero)
                    throw new OGRException();
                // The other members test this pointer to tell whether a dataset is open.
                m_pDataset = (GDALDataset*)hDS;
            }
            finally
            {
                // The option list is freed whether or not creation succeeded.
                NativeMethods.CSLDestroy(options);
            }
        }

        public float HorizontalResolution
        {
            get { return m_horizontalResolution; }
            set
            {
                m_horizontalResolution = value;
                // Writes the tags at once when a dataset is open; before that the value is only
                // stored.
                SetResolutionMetadata();
            }
        }

        public float VerticalResolution
        {
            get { return m_verticalResolution; }
            set
            {
                m_verticalResolution = value;
                SetResolutionMetadata();
            }
        }

        private unsafe void SetResolutionMetadata()
        {
            if (m_pDataset == null)
                return;
            IntPtr hDS = (IntPtr)m_pDataset;
            // The invariant culture keeps '.' as the decimal separator whatever the thread culture
            // is.
            NativeMethods.GDALSetMetadataItem(hDS, NativeMethods.Utf8("TIFFTAG_XRESOLUTION"), NativeMethods.Utf8(m_horizontalResolution.ToString(System.Globalization.CultureInfo.InvariantCulture)), null);
            NativeMethods.GDALSetMetadataItem(hDS, NativeMethods.Utf8("TIFFTAG_YRESOLUTION"), NativeMethods.Utf8(m_verticalResolution.ToString(System.Globalization.CultureInfo.InvariantCulture)), null);
            // In the TIFF standard, ResolutionUnit 2 means inches, which matches the dots-per-inch
            // values.
            NativeMethods.GDALSetMetadataItem(hDS, NativeMethods.Utf8("TIFFTAG_RESOLUTIONUNIT"), NativeMethods.Utf8("2"), null);
        }

        /// <summary>
        /// Schreibt das Bild an die Stelle <paramref name="location"/>; was über den Rand ragt, wird abgeschnitten.
        /// </summary>
        public unsafe void AddBitmap(IBitmap bmp, Point location)
        {
            if (bmp == null)
                throw new ArgumentNullException("bmp");
            if (m_pDataset == null)
                throw new ObjectDisposedException("TiffCreator");
            IntPtr hDS = (IntPtr)m_pDataset;
            Size size = ImageSize;
            // Clipping example: an image 1000 wide and a bitmap 300 wide at X = 800 give w =
            // min(300, 200) = 200, so only the bitmap's left 200 columns are written.
            int w = Math.Min(bmp.Width, size.Width - location.X);
            int h = Math.Min(bmp.Height, size.Height - location.Y);
            // Nothing at all is written when the bitmap starts left of or above the image, or lies
            // wholly outside it.
            if (w <= 0 || h <= 0 || location.X < 0 || location.Y < 0)
                return;
            // One buffer per band, reused for every row.
            var r = new byte[w];
            var g = new byte[w];
            var b = new byte[w];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    r[x] = c.R; g[x] = c.G; b[x] = c.B;
                }
                // Each row goes to bands 1, 2 and 3 (red, green, blue) at the same image position.
                WriteRow(hDS, 1, r, location.X, location.Y + y, w);
                WriteRow(hDS, 2, g, location.X, location.Y + y, w);
                WriteRow(hDS, 3, b, location.X, location.Y + y, w);
            }
            // Keeps the creator reachable until the last native write, since the loop only uses
            // its raw pointer.
            GC.KeepAlive(this);
        }

        private static unsafe void WriteRow(IntPtr hDS, int band, byte[] row, int x, int y, int w)
        {
            // Pinning stops the garbage collector from moving the array while GDAL reads it. Pixel
            // and line spacing of 0 let GDAL assume tightly packed bytes.
            fixed (byte* p = row)
            {
                // GF_Write, GDT_Byte.
                if (NativeMethods.GDALRasterIO(NativeMethods.GDALGetRasterBand(hDS, band), 1, x, y, w, 1, (IntPtr)p, w, 1, 1, 0, 0) != 0)
                    throw new OGRException();
            }
        }

        /// <summary>
        /// Wandelt ein RGB-TIFF in ein TIFF mit Farbpalette (256 Farben, Median-Cut, gedithert).
        /// </summary>
        public static void RgbToPct(string filenameDst, string filenameSrc, IProgressReporterEx progress)
        {
            NativeMethods.OGRRegisterAll();
            // 0x02 opens the source read-only as a raster.
            IntPtr hSrc = NativeMethods.GDALOpenEx(NativeMethods.Utf8(filenameSrc), 0x02, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (hSrc == IntPtr.Zero)
                throw new OGRException();
            // 1 selects the RGB palette interpretation.
            IntPtr hCT = NativeMethods.GDALCreateColorTable(1);
            IntPtr hDst = IntPtr.Zero;
            try
            {
                IntPtr hR = NativeMethods.GDALGetRasterBand(hSrc, 1);
                IntPtr hG = NativeMethods.GDALGetRasterBand(hSrc, 2);
                IntPtr hB = NativeMethods.GDALGetRasterBand(hSrc, 3);
                // Computes up to 256 colours from source bands 1 to 3 into hCT, with no pixel
                // filter and no progress callback.
                if (NativeMethods.GDALComputeMedianCutPCT(hR, hG, hB, IntPtr.Zero, 256, hCT, IntPtr.Zero, IntPtr.Zero) != 0)
                    throw new OGRException();
                IntPtr hDriver = NativeMethods.GDALGetDriverByName(NativeMethods.Utf8("GTiff"));
                // The output has the source's size and one byte band that holds the palette
                // indices.
                hDst = NativeMethods.GDALCreate(hDriver, NativeMethods.Utf8(filenameDst), NativeMethods.GDALGetRasterXSize(hSrc), NativeMethods.GDALGetRasterYSize(hSrc), 1, 1, IntPtr.Zero);
                if (hDst == IntPtr.Zero)
                    throw new OGRException();
                var gt = new double[6];
                // The geotransform is copied only when the source has one.
                if (NativeMethods.GDALGetGeoTransform(hSrc, gt) == 0)
                    NativeMethods.GDALSetGeoTransform(hDst, gt);
                IntPtr hTarget = NativeMethods.GDALGetRasterBand(hDst, 1);
                // The table is attached before dithering, so the band carries the palette its
                // indices refer to.
                NativeMethods.GDALSetRasterColorTable(hTarget, hCT);
                // Dithering maps each source pixel to an index into hCT and writes it into the
                // target band.
                if (NativeMethods.GDALDitherRGB2PCT(hR, hG, hB, hTarget, hCT, IntPtr.Zero, IntPtr.Zero) != 0)
                    throw new OGRException();
            }
            finally
            {
                // Cleanup runs in reverse order of acquisition, and the destination is closed only
                // if it was created.
                if (hDst != IntPtr.Zero)
                    NativeMethods.GDALClose(hDst);
                NativeMethods.GDALDestroyColorTable(hCT);
                NativeMethods.GDALClose(hSrc);
            }
        }
    }
}
