using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Table of the ARGB values of the known colours, indexed by KnownColor. The system colour
    /// entries hold defaults until a factory overwrites them with the values of the running system
    /// (IDrawingFactory.RetrieveWindowsSystemColors).
    /// </summary>
    public static class KnownColors
    {
        public static uint[] ArgbValues = new uint[]
        {
            0x00000000,
            0xFFD4D0C8,	// ActiveBorder
            0xFF0054E3,	// ActiveCaption
            0xFFFFFFFF,	// ActiveCaptionText
            0xFF808080,	// AppWorkspace
            0xFFECE9D8,	// Control
            0xFFACA899,	// ControlDark
            0xFF716F64,	// ControlDarkDark
            0xFFF1EFE2,	// ControlLight
            0xFFFFFFFF,	// ControlLightLight
            0xFF000000,	// ControlText
            0xFF004E98,	// Desktop
            0xFFACA899,	// GrayText
            0xFF316AC5,	// Highlight
            0xFFFFFFFF,	// HighlightText
            0xFF000080,	// HotTrack
            0xFFD4D0C8,	// InactiveBorder
            0xFF7A96DF,	// InactiveCaption
            0xFFD8E4F8,	// InactiveCaptionText
            0xFFFFFFE1,	// Info
            0xFF000000,	// InfoText
            0xFFFFFFFF,	// Menu
            0xFF000000,	// MenuText
            0xFFD4D0C8,	// ScrollBar
            0xFFFFFFFF,	// Window
            0xFF000000,	// WindowFrame
            0xFF000000,	// WindowText
            0x00FFFFFF,	// Transparent
            0xFFF0F8FF,	// AliceBlue
            0xFFFAEBD7,	// AntiqueWhite
            0xFF00FFFF,	// Aqua
            0xFF7FFFD4,	// Aquamarine
            0xFFF0FFFF,	// Azure
            0xFFF5F5DC,	// Beige
            0xFFFFE4C4,	// Bisque
            0xFF000000,	// Black
            0xFFFFEBCD,	// BlanchedAlmond
            0xFF0000FF,	// Blue
            0xFF8A2BE2,	// BlueViolet
            0xFFA52A2A,	// Brown
            0xFFDEB887,	// BurlyWood
            0xFF5F9EA0,	// CadetBlue
            0xFF7FFF00,	// Chartreuse
            0xFFD2691E,	// Chocolate
            0xFFFF7F50,	// Coral
            0xFF6495ED,	// CornflowerBlue
            0xFFFFF8DC,	// Cornsilk
            0xFFDC143C,	// Crimson
            0xFF00FFFF,	// Cyan
            0xFF00008B,	// DarkBlue
            0xFF008B8B,	// DarkCyan
            0xFFB8860B,	// DarkGoldenrod
            0xFFA9A9A9,	// DarkGray
            0xFF006400,	// DarkGreen
            0xFFBDB76B,	// DarkKhaki
            0xFF8B008B,	// DarkMagenta
            0xFF556B2F,	// DarkOliveGreen
            0xFFFF8C00,	// DarkOrange
            0xFF9932CC,	// DarkOrchid
            0xFF8B0000,	// DarkRed
            0xFFE9967A,	// DarkSalmon
            0xFF8FBC8B,	// DarkSeaGreen
            0xFF483D8B,	// DarkSlateBlue
            0xFF2F4F4F,	// DarkSlateGray
            0xFF00CED1,	// DarkTurquoise
            0xFF9400D3,	// DarkViolet
            0xFFFF1493,	// DeepPink
            0xFF00BFFF,	// DeepSkyBlue
            0xFF696969,	// DimGray
            0xFF1E90FF,	// DodgerBlue
            0xFFB22222,	// Firebrick
            0xFFFFFAF0,	// FloralWhite
            0xFF228B22,	// ForestGreen
            0xFFFF00FF,	// Fuchsia
            0xFFDCDCDC,	// Gainsboro
            0xFFF8F8FF,	// GhostWhite
            0xFFFFD700,	// Gold
            0xFFDAA520,	// Goldenrod
            0xFF808080,	// Gray
            0xFF008000,	// Green
            0xFFADFF2F,	// GreenYellow
            0xFFF0FFF0,	// Honeydew
            0xFFFF69B4,	// HotPink
            0xFFCD5C5C,	// IndianRed
            0xFF4B0082,	// Indigo
            0xFFFFFFF0,	// Ivory
            0xFFF0E68C,	// Khaki
            0xFFE6E6FA,	// Lavender
            0xFFFFF0F5,	// LavenderBlush
            0xFF7CFC00,	// LawnGreen
            0xFFFFFACD,	// LemonChiffon
            0xFFADD8E6,	// LightBlue
            0xFFF08080,	// LightCoral
            0xFFE0FFFF,	// LightCyan
            0xFFFAFAD2,	// LightGoldenrodYellow
            0xFFD3D3D3,	// LightGray
            0xFF90EE90,	// LightGreen
            0xFFFFB6C1,	// LightPink
            0xFFFFA07A,	// LightSalmon
            0xFF20B2AA,	// LightSeaGreen
            0xFF87CEFA,	// LightSkyBlue
            0xFF778899,	// LightSlateGray
            0xFFB0C4DE,	// LightSteelBlue
            0xFFFFFFE0,	// LightYellow
            0xFF00FF00,	// Lime
            0xFF32CD32,	// LimeGreen
            0xFFFAF0E6,	// Linen
            0xFFFF00FF,	// Magenta
            0xFF800000,	// Maroon
            0xFF66CDAA,	// MediumAquamarine
            0xFF0000CD,	// MediumBlue
            0xFFBA55D3,	// MediumOrchid
            0xFF9370DB,	// MediumPurple
            0xFF3CB371,	// MediumSeaGreen
            0xFF7B68EE,	// MediumSlateBlue
            0xFF00FA9A,	// MediumSpringGreen
            0xFF48D1CC,	// MediumTurquoise
            0xFFC71585,	// MediumVioletRed
            0xFF191970,	// MidnightBlue
            0xFFF5FFFA,	// MintCream
            0xFFFFE4E1,	// MistyRose
            0xFFFFE4B5,	// Moccasin
            0xFFFFDEAD,	// NavajoWhite
            0xFF000080,	// Navy
            0xFFFDF5E6,	// OldLace
            0xFF808000,	// Olive
            0xFF6B8E23,	// OliveDrab
            0xFFFFA500,	// Orange
            0xFFFF4500,	// OrangeRed
            0xFFDA70D6,	// Orchid
            0xFFEEE8AA,	// PaleGoldenrod
            0xFF98FB98,	// PaleGreen
            0xFFAFEEEE,	// PaleTurquoise
            0xFFDB7093,	// PaleVioletRed
            0xFFFFEFD5,	// PapayaWhip
            0xFFFFDAB9,	// PeachPuff
            0xFFCD853F,	// Peru
            0xFFFFC0CB,	// Pink
            0xFFDDA0DD,	// Plum
            0xFFB0E0E6,	// PowderBlue
            0xFF800080,	// Purple
            0xFFFF0000,	// Red
            0xFFBC8F8F,	// RosyBrown
            0xFF4169E1,	// RoyalBlue
            0xFF8B4513,	// SaddleBrown
            0xFFFA8072,	// Salmon
            0xFFF4A460,	// SandyBrown
            0xFF2E8B57,	// SeaGreen
            0xFFFFF5EE,	// SeaShell
            0xFFA0522D,	// Sienna
            0xFFC0C0C0,	// Silver
            0xFF87CEEB,	// SkyBlue
            0xFF6A5ACD,	// SlateBlue
            0xFF708090,	// SlateGray
            0xFFFFFAFA,	// Snow
            0xFF00FF7F,	// SpringGreen
            0xFF4682B4,	// SteelBlue
            0xFFD2B48C,	// Tan
            0xFF008080,	// Teal
            0xFFD8BFD8,	// Thistle
            0xFFFF6347,	// Tomato
            0xFF40E0D0,	// Turquoise
            0xFFEE82EE,	// Violet
            0xFFF5DEB3,	// Wheat
            0xFFFFFFFF,	// White
            0xFFF5F5F5,	// WhiteSmoke
            0xFFFFFF00,	// Yellow
            0xFF9ACD32,	// YellowGreen
            0xFFF0F0F0,	// ButtonFace
            0xFFFFFFFF,	// ButtonHighlight
            0xFFA0A0A0,	// ButtonShadow
            0xFFB9D1EA,	// GradientActiveCaption
            0xFFD7E4F2,	// GradientInactiveCaption
            0xFFF0F0F0,	// MenuBar
            0xFF3399FF,	// MenuHighlight
        };

        /// <summary>
        /// An out of range value gives a transparent black colour that only carries the number.
        /// </summary>
        public static Color FromKnownColor(KnownColor kc)
        {
            Color c;
            short n = (short)kc;
            if ((n <= 0) || (n >= ArgbValues.Length))
            {
                c = Color.FromArgb(0);
                c.state |= (short)Color.ColorType.Named;
            }
            else
            {
                c = new Color();
                c.state = (short)(Color.ColorType.ARGB | Color.ColorType.Known | Color.ColorType.Named);
                if ((n < (short)KnownColor.Transparent) || (n > (short)KnownColor.YellowGreen))
                    c.state |= (short)Color.ColorType.System;
                c.Value = ArgbValues[n];
            }
            c.knownColor = n;
            return c;
        }

        public static string GetName(short kc)
        {
            return Enum.IsDefined(typeof(KnownColor), (int)kc) ? ((KnownColor)kc).ToString() : string.Empty;
        }

        public static string GetName(KnownColor kc)
        {
            return GetName((short)kc);
        }

        /// <summary>
        /// Looks up a colour by its ARGB value among the non-system known colours; an unknown
        /// value gives a plain ARGB colour.
        /// </summary>
        public static Color FindColorMatch(Color c)
        {
            uint argb = (uint)c.ToArgb();
            for (int i = (int)KnownColor.Transparent; i <= (int)KnownColor.YellowGreen; i++)
            {
                if (argb == ArgbValues[i])
                    return FromKnownColor((KnownColor)i);
            }
            return Color.FromArgb(c.ToArgb());
        }
    }
}
