/*
 * Packs CMYK channels into an opaque color and unpacks a color's RGB channels into CMYK, with
 * ConvertCMYKToRGB and ConvertRGBToCMYK doing the arithmetic.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;

namespace BriveVik.ColorManagement
{
    public partial class HLSConvert
    {
    }

    public partial class CMYKConvert
    {
        public static Color FromCMYK(Byte c, Byte m, Byte y, Byte k)
        {
            int iColor = ConvertCMYKToRGB(c, m, y, k);
            // The OR sets the top byte of the packed value to 0xff; unchecked is needed because
            // that literal is larger than int.MaxValue.
            return Color.FromArgb(iColor | unchecked((int)0xff000000));
        }

        public unsafe static void ToCMYK(Color color, [Out] Byte* c, [Out] Byte* m, [Out] Byte* y, [Out] Byte* k)
        {
            // All four output pointers must be non-null; if any is null, nothing is written and
            // the exception carries no parameter name.
            if (c != null && m != null && y != null && k != null)
            {
                ConvertRGBToCMYK(color.R, color.G, color.B, c, m, y, k);
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
    }
}
