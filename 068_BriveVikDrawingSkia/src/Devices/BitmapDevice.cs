/*
 * Wraps a SkiaBitmap as a software drawing device and answers resolution, alpha and backing-image
 * queries from that bitmap. Both DPI values come from the bitmap's horizontal and vertical
 * resolution. The resolution record reuses those same values for both its logical and physical
 * figures.
 */
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Devices
{
    internal class BitmapDevice : ISkiaDevice
    {
        public BitmapDevice(SkiaBitmap skiaBitmap)
        {
            // The bitmap is required because every query below reads from it.
            if (skiaBitmap == null)
            {
                throw new System.ArgumentNullException(nameof(skiaBitmap));
            }

            Bitmap = skiaBitmap;
        }

        public SkiaBitmap Bitmap { get; private set; }

        public float GetDpiX()
        {
            return Bitmap.HorizontalResolution;
        }

        public float GetDpiY()
        {
            return Bitmap.VerticalResolution;
        }

        public IImage GetBackingImage()
        {
            return Bitmap;
        }

        public GraphicsTechnology GetTechnology()
        {
            return GraphicsTechnology.Software;
        }

        public bool IsAlphaChannelSupported()
        {
            // Alpha support is a bit test: it is true only when the bitmap's format contains every
            // bit of the Alpha flag.
            return ((int)Bitmap.PixelFormat & (int)BriveVik.Drawing.Imaging.PixelFormat.Alpha) == (int)BriveVik.Drawing.Imaging.PixelFormat.Alpha;
        }

        public ResolutionInformation GetResolutionInformation()
        {
            // The int casts truncate fractional DPI, so 95.9 is reported as 95 for all four
            // fields.
            return new ResolutionInformation
            {
                LogicalDpiX = (int) GetDpiX(),
                LogicalDpiY = (int) GetDpiY(),
                PhysicalDpiX = (int) GetDpiX(),
                PhysicalDpiY = (int) GetDpiY()
            };
        }
    }
}
