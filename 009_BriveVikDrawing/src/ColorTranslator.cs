/*
 * Translates colours between Color values and three outside forms: HTML text, OLE colour numbers
 * and Win32 COLORREF numbers. The Win32 and OLE pairs share one path: FromWin32 calls FromOle and
 * ToOle calls ToWin32. Both forms therefore keep red in the low byte, green in the next byte and
 * blue in the third. FromHtml tries the fixed hex shapes first, then a colour name, then a '#' hex
 * ARGB number, and last hands the text to ColorConverter. ToHtml writes a name where it can and
 * '#RRGGBB' otherwise.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Converts colours to and from HTML, OLE and Win32 values; mirrors
    /// System.Drawing.ColorTranslator.
    /// </summary>
    public static class ColorTranslator
    {
        /// <summary>
        /// Bit offsets of each channel in a COLORREF; FromOle reads and ToWin32 writes with these
        /// same offsets, so the two stay in step.
        /// </summary>
        private const int Win32RedShift = 0;
        private const int Win32GreenShift = 8;
        private const int Win32BlueShift = 16;

        /// <summary>
        /// A Win32 COLORREF (0x00BBGGRR) as opaque colour.
        /// </summary>
        public static Color FromWin32(int win32Color)
        {
            // Because this goes through FromOle, a value whose top byte is 0x80 and whose low 24
            // bits are 0x18 or less comes back as a system colour, e.g. 0x80000005 gives
            // SystemColors.Window.
            return FromOle(win32Color);
        }

        /// <summary>
        /// An OLE colour: a COLORREF, or with the high bit set the index of a system colour.
        /// </summary>
        public static Color FromOle(int oleColor)
        {
            // The system-colour form needs the top byte to be exactly 0x80 and an index from 0x00
            // to 0x18; 0x80000019 fails the range test and is read below as the RGB colour (0x19,
            // 0, 0).
            if ((int)(oleColor & 0xFF000000) == unchecked((int)0x80000000) && (oleColor & 0xFFFFFF) <= 0x18)
            {
                switch (oleColor & 0xFFFFFF)
                {
                    case 0x00: return SystemColors.ScrollBar;
                    case 0x01: return SystemColors.Desktop;
                    case 0x02: return SystemColors.ActiveCaption;
                    case 0x03: return SystemColors.InactiveCaption;
                    case 0x04: return SystemColors.Menu;
                    case 0x05: return SystemColors.Window;
                    case 0x06: return SystemColors.WindowFrame;
                    case 0x07: return SystemColors.MenuText;
                    case 0x08: return SystemColors.WindowText;
                    case 0x09: return SystemColors.ActiveCaptionText;
                    case 0x0A: return SystemColors.ActiveBorder;
                    case 0x0B: return SystemColors.InactiveBorder;
                    case 0x0C: return SystemColors.AppWorkspace;
                    case 0x0D: return SystemColors.Highlight;
                    case 0x0E: return SystemColors.HighlightText;
                    case 0x0F: return SystemColors.Control;
                    case 0x10: return SystemColors.ControlDark;
                    case 0x11: return SystemColors.GrayText;
                    case 0x12: return SystemColors.ControlText;
                    case 0x13: return SystemColors.InactiveCaptionText;
                    case 0x14: return SystemColors.ControlLightLight;
                    case 0x15: return SystemColors.ControlDarkDark;
                    case 0x16: return SystemColors.ControlLight;
                    case 0x17: return SystemColors.InfoText;
                    case 0x18: return SystemColors.Info;
                }
            }
            // Any other value has its top byte ignored and gives an opaque colour: 0x00FF8040
            // gives R 0x40, G 0x80, B 0xFF.
            Color color = Color.FromArgb((byte)((oleColor >> Win32RedShift) & 0xFF),
                                         (byte)((oleColor >> Win32GreenShift) & 0xFF),
                                         (byte)((oleColor >> Win32BlueShift) & 0xFF));
            return KnownColors.FindColorMatch(color);
        }

        /// <summary>
        /// "#RRGGBB", "#RGB", "LightGrey" or a colour name; any other text as the colour's converter
        /// reads it ("r, g, b" in the current culture); an empty text gives Color.Empty.
        /// </summary>
        public static Color FromHtml(string htmlColor)
        {
            Color c = Color.Empty;
            if (htmlColor == null || htmlColor.Length == 0)
                return c;

            if (htmlColor[0] == '#' && (htmlColor.Length == 7 || htmlColor.Length == 4))
            {
                if (htmlColor.Length == 7)
                {
                    // A non-hex digit in a seven-character '#' text makes Convert.ToInt32 throw a
                    // FormatException here instead of falling through to the later steps.
                    c = Color.FromArgb(Convert.ToInt32(htmlColor.Substring(1, 2), 16),
                                       Convert.ToInt32(htmlColor.Substring(3, 2), 16),
                                       Convert.ToInt32(htmlColor.Substring(5, 2), 16));
                }
                else
                {
                    string r = char.ToString(htmlColor[1]);
                    string g = char.ToString(htmlColor[2]);
                    string b = char.ToString(htmlColor[3]);
                    // Each digit is doubled, so '#F80' reads as 'FF', '88', '00', giving 255, 136,
                    // 0.
                    c = Color.FromArgb(Convert.ToInt32(r + r, 16), Convert.ToInt32(g + g, 16), Convert.ToInt32(b + b, 16));
                }
            }

            // Accepts the spelling that ToHtml writes for LightGray, so the two round-trip.
            if (c.IsEmpty && string.Equals(htmlColor, "LightGrey", StringComparison.OrdinalIgnoreCase))
                c = Color.LightGray;

            // Reached for any text not resolved above, and each branch runs only if the one before
            // it fails. '#80FF0000' becomes an ARGB number with alpha 0x80. The last step uses
            // ColorConverter in the current culture, which throws ArgumentException for an unknown
            // name or for a list that does not have 1, 3 or 4 parts.
            if (c.IsEmpty)
            {
                KnownColor kc;
                int argb;
                // Names match without regard to case, so the lower-case system colour names from
                // ToHtml read back too.
                if (Enum.TryParse(htmlColor, true, out kc) && Enum.IsDefined(typeof(KnownColor), kc))
                    c = Color.FromKnownColor(kc);
                // As System.Drawing's colour converter: "#AARRGGBB" (any other hex length) is an ARGB number.
                else if (htmlColor[0] == '#' && int.TryParse(htmlColor.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
                    c = Color.FromArgb(argb);
                else
                    c = (Color)new ColorConverter().ConvertFromString(htmlColor);
            }
            return c;
        }

        public static int ToOle(Color c)
        {
            // Gives the same number as ToWin32, so a system colour is written as its RGB value and
            // not in the 0x80 index form that FromOle reads.
            return ToWin32(c);
        }

        /// <summary>
        /// The COLORREF (0x00BBGGRR) of c; alpha is dropped.
        /// </summary>
        public static int ToWin32(Color c)
        {
            // Example: R 0x40, G 0x80, B 0xFF gives 0x00FF8040, which FromWin32 reads back as the
            // same opaque colour.
            return c.R << Win32RedShift | c.G << Win32GreenShift | c.B << Win32BlueShift;
        }

        /// <summary>
        /// The name of a named colour (LightGray as "LightGrey"), else "#RRGGBB"; Color.Empty gives
        /// an empty text.
        /// </summary>
        public static string ToHtml(Color c)
        {
            string colorString = string.Empty;
            if (c.IsEmpty)
                return colorString;

            if (c.IsSystemColor)
            {
                // System colours are written as lower-case names, e.g. ActiveCaption as
                // 'activecaption'.
                colorString = c.Name.ToLowerInvariant();
            }
            else if (c.IsNamedColor)
            {
                if (c == Color.LightGray)
                    colorString = "LightGrey";
                else
                    colorString = c.Name;
            }
            else
            {
                // Two upper-case hex digits per channel with alpha dropped: (255, 136, 0) gives
                // '#FF8800'.
                colorString = "#" + c.R.ToString("X2", null) + c.G.ToString("X2", null) + c.B.ToString("X2", null);
            }
            return colorString;
        }
    }
}
