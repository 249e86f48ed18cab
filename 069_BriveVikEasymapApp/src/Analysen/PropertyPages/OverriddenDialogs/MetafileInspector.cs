/*
 * Tests whether a colour occurs in a rendered metafile. The metafile is drawn into a bitmap of its
 * own size that was first cleared to a fixed background colour, and BitmapInspector.DetectColor
 * then checks that bitmap's pixels.
 */
using System;

using BriveVik.GDI.Interop;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using ltgdi = BriveVik.Drawing;
using ltggdi = BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.App.Analysen.PropertyPages.OverriddenDialogs
{
    public static class MetafileInspector
    {
        public static bool ContainsColor(IMetafile mf, ltgdi.Color c)
        {
            ltgdi.Color clr = ltgdi.Color.FromArgb(255, 0, 0, 1);
            // The bitmap is cleared to this colour, so searching for it would match the
            // background.
            if (c == clr) throw new Exception("Cannot Use this Color");

            // An empty metafile is not rendered and counts as not containing the colour.
            if (mf.Width <= 0 || mf.Height <= 0) { return false; }

            ltgdi.IBitmap bmp;
            bmp = ltggdi.WinformsFactory.Default.CreateBitmap(mf.Width, mf.Height);
            ltgdi.IGraphics g = ltggdi.WinformsFactory.Default.CreateGraphics(bmp);

            // With antialiasing off, edges are not blended into in-between colours that could
            // cause false matches.
            g.SmoothingMode = ltgdi.Drawing2D.SmoothingMode.None;
            g.CompositingQuality = ltgdi.Drawing2D.CompositingQuality.HighQuality;
            g.Clear(clr);

            var b = mf.GetBounds();
            // The metafile bounds, rounded up, are stretched over the whole bitmap.
            g.DrawImage(mf, new ltgdi.Rectangle(0, 0, bmp.Width, bmp.Height), b.Ceiling(), ltgdi.GraphicsUnit.Pixel);
            g.Dispose();

            var result = BitmapInspector.DetectColor(bmp, c);

            bmp.Dispose();
            return result;
        }
    }
}
