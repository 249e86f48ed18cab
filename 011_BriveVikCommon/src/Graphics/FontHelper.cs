using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using BriveVik.WinApi;

namespace BriveVik.Common.Graphics
{
    public static class FontHelper
    {
        // http://msdn.microsoft.com/en-us/library/dd144812(VS.85).aspx
        const uint GGI_MARK_NONEXISTING_GLYPHS = 0x0001;

        // http://msdn.microsoft.com/en-us/library/dd144881(v=vs.85).aspx

        /// <summary>
        /// Determines weather a char exists in the font on the current operation system.
        /// </summary>
        /// <param name="font">Font to check</param>
        /// <param name="c">Char to look for</param>
        /// <returns>True, if the font contains a glyph for the char, false otherwise.</returns>
        public static bool DoesGlyphExist(this Font font, char c)
        {
            // GetGlyphIndices returns not 'GLYPH_NOT_FOUND' (i.e. 0xFFFF)  for every char 
            // on Windows Vistas and above. Check size, this function can be called very often.
            var osv = Environment.OSVersion;
            if (osv.Platform == PlatformID.Win32NT)
            {
                if (osv.Version.Major > 5)
                {
                    return true;
                }
            }

            // The HDC must be released before the Graphics is disposed; the finally block keeps
            // that order even on failure.
            var g = BriveVik.Drawing.Winforms.Desktop.GetWFGraphics();
            IntPtr hdc = g.GetHdc();
            ushort[] glyphIndex;
            try
            {
                // http://msdn.microsoft.com/en-us/library/dd162454(v=vs.85).aspx
                IntPtr hFont = font.ToHfont();
                IntPtr hOldFont = Win32.SelectObject(hdc, hFont);
                    // Assign font to the device context.

                // http://msdn.microsoft.com/en-us/library/dd145037(v=vs.85).aspx
                string s = new string(c, 1);
                glyphIndex = new ushort[s.Length]; // 1.

                // http://msdn.microsoft.com/en-us/library/dd144907(VS.85).aspx
                Win32.GetGlyphIndices(hdc, s, s.Length, glyphIndex, GGI_MARK_NONEXISTING_GLYPHS);

                // The old font is restored before the new one is deleted, so the DC never holds a
                // deleted object.
                Win32.SelectObject(hdc, hOldFont);
                Win32.DeleteObject(hFont);
            }
            finally
            {
                g.ReleaseHdc(hdc);
                g.Dispose();
            }

            // With GGI_MARK_NONEXISTING_GLYPHS a missing glyph is reported as 0xFFFF.
            return glyphIndex[0] != 0xFFFF;
        }
    }
}
