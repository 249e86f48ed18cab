/*
 * Recognises CSS-style color strings and turns them into Color values: rgb, rgba, hsl, hsla, six-
 * and three-digit hex, and lowercase color names. TryParseColor tries the formats in a fixed order
 * and stops at the first one that matches. IsColor reuses it to test an arbitrary object. Color
 * names are looked up in a case-insensitive table that is built once from a ColorConverter's
 * standard values, with system colors left out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Drawing;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public static class Converters
    {
        #region Colors

        /// <summary>
        /// None of these patterns is anchored, so Match finds them anywhere in the string.
        /// Whitespace is allowed only after commas. Components take up to three digits but are not
        /// range-checked, so "rgb(300,0,0)" still matches.
        /// </summary>
        private static Regex rgbRegex = new Regex(@"rgb\((?<r>\d{1,3}),\s*(?<g>\d{1,3}),\s*(?<b>\d{1,3})\)", RegexOptions.Compiled);
        /// <summary>
        /// The alpha group can match an empty string, as in "rgba(1,2,3,)". The float parse below
        /// then fails and the method returns false.
        /// </summary>
        private static Regex rgbaRegex = new Regex(@"rgba\((?<r>\d{1,3}),\s*(?<g>\d{1,3}),\s*(?<b>\d{1,3}),\s*(?<a>\d*\.?\d*)\)", RegexOptions.Compiled);
        private static Regex hslRegex = new Regex(@"hsl\((?<h>\d{1,3}),\s*(?<s>\d{1,3})%,\s*(?<l>\d{1,3})%\)", RegexOptions.Compiled);
        private static Regex hslaRegex = new Regex(@"hsla\((?<h>\d{1,3}),\s*(?<s>\d{1,3})%,\s*(?<l>\d{1,3})%,\s*(?<a>\d*\.?\d*)\)", RegexOptions.Compiled);
        /// <summary>
        /// Anchored and lowercase only, so "Red" is rejected here even though the name table itself
        /// ignores case.
        /// </summary>
        private static Regex namedColorRegex = new Regex(@"^[a-z]{3,}$", RegexOptions.Compiled);

        /// <summary>
        /// Alpha used for every format that carries no alpha of its own.
        /// </summary>
        public const int SolidOpacity = 255;

        /// <summary>
        /// Keyed by each color's Name and compared case-insensitively. It is built once, when the
        /// type is initialised.
        /// </summary>
        private static Dictionary<string, Color> HtmlNameToColor = ((TypeConverter)new ColorConverter()).GetStandardValues()
                                                                                .Cast<Color>()
                                                                                .Where(c => !c.IsSystemColor)
                                                                                .ToDictionary(c => c.Name,
                                                                                              t => t,
                                                                                              StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// A Color instance is accepted as is, and a string only if it parses. Null and any other
        /// type give false.
        /// </summary>
        public static bool IsColor(this object value)
        {
            if (value is Color)
                return true;
            return value is string valueString && TryParseColor(valueString, out _);
        }

        /// <summary>
        /// The value must not be null. Formats are tried as rgb, rgba, hsl, hsla, #rrggbb, #rgb,
        /// then name. Anything unmatched, including eight-digit hex, returns false.
        /// </summary>
        public static bool TryParseColor(this string value, out Color color)
        {
            color = Color.Empty;
            var match = rgbRegex.Match(value);
            if (match.Success)
            {
                int r = int.Parse(match.Groups["r"].Value);
                int g = int.Parse(match.Groups["g"].Value);
                int b = int.Parse(match.Groups["b"].Value);
                color = Color.FromArgb(SolidOpacity, r, g, b);
                return true;
            }

            match = rgbaRegex.Match(value);
            if (match.Success)
            {
                if (!float.TryParse(match.Groups["a"].Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out var fa))
                    return false;
                // Alpha is scaled from the 0..1 range and truncated, so 0.5 gives (int)127.5 = 127
                // and 1 gives 255. Values above 1 are not clamped here.
                int a = (int)(255f * fa);
                int r = int.Parse(match.Groups["r"].Value);
                int g = int.Parse(match.Groups["g"].Value);
                int b = int.Parse(match.Groups["b"].Value);
                color = Color.FromArgb(a, r, g, b);
                return true;
            }

            match = hslRegex.Match(value);
            if (match.Success)
            {
                int h = int.Parse(match.Groups["h"].Value);
                // Percentages become fractions: "hsl(120, 50%, 25%)" gives h=120, s=0.5, l=0.25.
                // FromHLS takes lightness before saturation.
                double s = int.Parse(match.Groups["s"].Value) / 100.0;
                double l = int.Parse(match.Groups["l"].Value) / 100.0;
                color = Color.FromHLS(h, (float)l, (float)s);
                return true;
            }

            match = hslaRegex.Match(value);
            if (match.Success)
            {
                int h = int.Parse(match.Groups["h"].Value);
                double s = int.Parse(match.Groups["s"].Value) / 100.0;
                double l = int.Parse(match.Groups["l"].Value) / 100.0;
                if (!float.TryParse(match.Groups["a"].Value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out var fa))
                    return false;
                // Alpha is truncated by the byte cast, so 0.5 gives 127.
                color = Color.FromHLSA(h, (float)l, (float)s, (byte)(255 * fa));
                return true;
            }

            // Each pair of hex digits becomes one channel: "#ff8000" gives r=255, g=128, b=0.
            if (value.StartsWith("#") && value.Length == 7)
            {
                if (!int.TryParse(value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber, null, out int r)
                    || !int.TryParse(value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber, null, out int g)
                    || !int.TryParse(value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber, null, out int b))
                    return false;
                color = Color.FromArgb(SolidOpacity, r, g, b);
                return true;
            }

            if (value.StartsWith("#") && value.Length == 4)
            {
                // Each hex digit is doubled before parsing: "#f80" becomes "ff", "88", "00", which
                // gives 255, 136, 0.
                if (!int.TryParse(value.Substring(1, 1) + value.Substring(1, 1), System.Globalization.NumberStyles.HexNumber, null, out int r)
                    || !int.TryParse(value.Substring(2, 1) + value.Substring(2, 1), System.Globalization.NumberStyles.HexNumber, null, out int g)
                    || !int.TryParse(value.Substring(3, 1) + value.Substring(3, 1), System.Globalization.NumberStyles.HexNumber, null, out int b))
                    return false;
                color = Color.FromArgb(SolidOpacity, r, g, b);
                return true;
            }

            // Only reached when every numeric format has failed.
            match = namedColorRegex.Match(value);
            if (match.Success && HtmlNameToColor.TryGetValue(value, out color))
                return true;

            return false;
        }
    

        #endregion
    }
}
