using System;

namespace BriveVik.Drawing
{
    public static class SizeScaleExtensions
    {
        /// <summary>
        /// Scales each side by its factor, rounded to whole pixels (e.g. an icon size by the DPI factor).
        /// </summary>
        public static Size Scale(this Size size, SizeF factor)
        {
            return new Size((int)Math.Round(size.Width * factor.Width), (int)Math.Round(size.Height * factor.Height));
        }

        /// <summary>
        /// Scales both sides by the same factor, rounded to whole pixels.
        /// </summary>
        public static Size Scale(this Size size, float factor)
        {
            return new Size((int)Math.Round(size.Width * factor), (int)Math.Round(size.Height * factor));
        }
    }
}
