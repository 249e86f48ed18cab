/*
 * Renders an icon as a bitmap at a requested size. The Icon constructor picks the closest-sized
 * image in the icon, and that temporary copy is disposed while the returned bitmap remains.
 */
using System.Drawing.Drawing2D;

namespace BriveVik.Drawing.Winforms
{
    public static class WFExtensions
    {
        public static System.Drawing.Bitmap ToBitmap(this System.Drawing.Icon ico, System.Drawing.Size sz)
        {
            using (System.Drawing.Icon icon = new System.Drawing.Icon(ico, sz))
            {
                return icon.ToBitmap();
            }
        }

        public static System.Drawing.Bitmap ToBitmap(this System.Drawing.Icon ico, int width, int height)
        {
            return ico.ToBitmap(new System.Drawing.Size(width, height));
        }
    }
}
