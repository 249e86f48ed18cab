/*
 * Creates a new bitmap of the given size filled entirely with one colour; the caller owns the
 * returned bitmap.
 */
using System.Drawing;

namespace BriveVik.Classify
{
    static class CellBitmapCreator
    {
        public static Bitmap CreateBitmap(Color c, int w, int h)
        {
            Bitmap b = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(b);
            g.Clear(c);
            g.Dispose();

            return b;
        }
    }
}
