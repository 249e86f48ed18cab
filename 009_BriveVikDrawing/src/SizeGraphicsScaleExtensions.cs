using System;

namespace BriveVik.Drawing
{
    public static class SizeGraphicsScaleExtensions
    {
        /// <summary>
        /// Scales a size given at 96 dpi to the resolution of g (e.g. an icon size), rounded to whole pixels.
        /// </summary>
        public static Size Scale(this Size size, IGraphics g)
        {
            return size.Scale(new SizeF(g.DpiX / 96f, g.DpiY / 96f));
        }
    }
}
