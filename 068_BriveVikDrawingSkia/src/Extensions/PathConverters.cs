/*
 * Gets the Skia path behind a library path and turns Skia paths into regions.
 */
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class PathConverters
    {
        internal static SKPath ToSkia(this BriveVik.Drawing.Drawing2D.IGraphicsPath path)
        {
            if (path is SkiaGraphicsPath sgp)
            {
                return sgp.SKPath;
            }

            // Any path type other than SkiaGraphicsPath throws, with the type name as the message.
            throw new System.ArgumentException(path.GetType().ToString());
        }

        internal static SKRegion ToRegion(this SKPath path)
        {
            var result = new SKRegion(path);
            return result;
        }
    }
}
