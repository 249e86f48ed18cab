/*
 * Multiplies int and float values by a plain factor, a DPI, or a Graphics object's horizontal DPI.
 * A DPI becomes a factor by dividing it by 96, and size arguments use only their Width. Int
 * results are truncated toward zero, so 10.Scale(1.25f) gives 12 and 10.Scale(144) gives 15.
 */
namespace System
{
    public static class ScaleExtensionMethods
    {
        public static int Scale(this int val, float factor)
        {
            return (int)(val * factor);
        }
        public static int Scale(this int val, System.Drawing.SizeF factor)
        {
            return (int)(val * factor.Width);
        }
        public static int Scale(this int val, System.Drawing.Graphics g)
        {
            // Only DpiX is used: a Graphics at 120 DPI gives a factor of 1.25, so 7 becomes 8
            // (8.75 truncated).
            return (int)(val * (g.DpiX / 96f));
        }
        public static int Scale(this int val, int dpi)
        {
            return (int)(val * (dpi / 96f));
        }
        public static int Scale(this int val, System.Drawing.Size dpi)
        {
            return (int)(val * (dpi.Width / 96f));
        }

        /// <summary>
        /// The float overloads keep the fraction instead of truncating.
        /// </summary>
        public static float Scale(this float val, float factor)
        {
            return val * factor;
        }

        public static float Scale(this float val, System.Drawing.Graphics g)
        {
            return val * (g.DpiX / 96f);
        }
        public static float Scale(this float val, int dpi)
        {
            return val * (dpi / 96f);
        }
        public static float Scale(this float val, System.Drawing.SizeF factor)
        {
            return val * factor.Width;
        }


        /// <summary>
        /// Same truncation and width-only rule for the BriveVik size types as for the
        /// System.Drawing ones.
        /// </summary>
        public static int Scale(this int val, BriveVik.Drawing.SizeF factor)
        {
            return (int)(val * factor.Width);
        }

        public static int Scale(this int val, BriveVik.Drawing.Size dpi)
        {
            return (int)(val * (dpi.Width / 96f));
        }
        
    }
}
