/*
 * Passes the bitmap and color on to the shared ProcessColors routine; the two public methods
 * differ only in the options flag they pass.
 */
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public partial class BmpColorDetector
    {
        public static bool DetectColor(IBitmap img, Color c)
        {
            return ProcessColors(img, c, BmpColorDetectorOptions.PerformColorDetect);
        }

        public static bool IsSolid(IBitmap img, Color c)
        {
            return ProcessColors(img, c, BmpColorDetectorOptions.IgnoreAlphaColor);
        }
    }
}
