/*
 * Lists the names of installed font families by calling GDI's EnumFontFamiliesEx on the screen
 * device context. A callback collects each reported face name into a HashSet, which drops repeats.
 * The device context obtained with GetDC is released in a finally block after the names are copied
 * to an array. The structs mirror the native layouts so the marshaller can fill them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    public static class FontFamiliesUtils
    {
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern int EnumFontFamiliesEx(IntPtr hDC, ref LOGFONT lpLogfont, FontEnumProc lpEnumFontFamExProc, IntPtr lParam, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        public static string[] GetFontFamilies()
        {
            HashSet<string> fontFamilies = new HashSet<string>();

            // With the default character set and no face name, every family is requested, and one
            // family may be reported once for each character set it supports.
            LOGFONT logfont = new LOGFONT
            {
                lfCharSet = 1 // DEFAULT_CHARSET
            };

            IntPtr desktop = GetDC(IntPtr.Zero);

            try
            {
                EnumFontFamiliesEx(desktop, ref logfont, (ref ENUMLOGFONTEX lpelfe, IntPtr lpntme, uint FontType, IntPtr lParam) =>
                {
                    // lpelfe.elfLogFont.lfFaceName contains the font family name.
                    fontFamilies.Add(lpelfe.elfLogFont.lfFaceName);
                    // A nonzero return tells GDI to keep enumerating.
                    return 1;
                }, IntPtr.Zero, 0);
                return fontFamilies.ToArray();
            }
            finally
            {
                // Runs after the array is built, so the handle is freed even when enumeration
                // throws.
                ReleaseDC(IntPtr.Zero, desktop);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            /// <summary>
            /// SizeConst must match the native fixed buffer lengths, or the fields after it would
            /// be read from the wrong offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        private delegate int FontEnumProc(ref ENUMLOGFONTEX lpelfe, IntPtr lpntme, uint FontType, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ENUMLOGFONTEX
        {
            public LOGFONT elfLogFont;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string elfFullName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string elfStyle;
        }
    }
}
