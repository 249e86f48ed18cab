/*
 * Creates a bitmap of the given size filled with one solid color, disposing the Graphics used to
 * fill it before returning the bitmap, which the caller then owns.
 */
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Classify;
using BriveVik.Classify.WinForms;

namespace BriveVik.Classify.WinForms.UI
{
    internal static class CellBitmapCreator
    {
        public static Bitmap CreateBitmap(Color c, int w, int h)
        {
            Bitmap bm = new Bitmap(w, h);
            Graphics graphics = Graphics.FromImage(bm);
            graphics.Clear(c);
            graphics.Dispose();
            return bm;
        }
    }
}
