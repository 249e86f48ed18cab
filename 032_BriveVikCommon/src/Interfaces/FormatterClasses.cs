/*
 * Turns coordinates and distances into text and parses degree text back into floats.
 * DegreeFormatter writes a value either as signed decimal degrees or as degrees, minutes and
 * seconds, and it reuses each format string it builds for a given decimal count. ParseFromDegree
 * reads such text, including a trailing hemisphere letter, back into a signed float. The static
 * UseDecimalDegree and DefaultDecimals fields steer the one-argument overloads and FormatPosition,
 * so changing them affects every caller.
 */
using System;
using BriveVik.Drawing;

using BriveVik.Common.TypeConverter;
using System.Globalization;

namespace BriveVik.Common.Interfaces
{
    public static class DefaultFormatter
    {
        /// <summary>
        /// Each '#' drops digits that are zero, so 12.5 gives "12.5", with at most three decimals
        /// and no padding. The current culture chooses the decimal separator.
        /// </summary>
        public static string FormatPosition(PointF pt)
        {
            return string.Format("{0:##################.###} {1:##################.###}", pt.X, pt.Y);
        }
        public static string FormatDistance(float d)
        {
            return d.ToString();
        }
    }

    public static class DegreeFormatter
    {
        public static bool UseDecimalDegree = false;
        /// <summary>
        /// These are single-entry caches: each holds the last format string built and the decimal
        /// count it was built for. A different count rebuilds the string and replaces the cached
        /// one.
        /// </summary>
        private static string s_lastDecimalDegreeFormat = null;
        private static int s_lastDigits = -1;
        private static string s_lastHexDecimalDegreeFormat = null;
        private static int s_lastHexDigits = -1;


        public static int DefaultDecimals = 5;

        private static string GetDecimalDegreeFormat(int nDigits)
        {
            if (nDigits == s_lastDigits)
                return s_lastDecimalDegreeFormat;
            // For 5 digits this yields "{0}{1:F5}°", so 47.569 prints as "+47.56900°".
            s_lastDecimalDegreeFormat = "{0}{1:FX}°";
            s_lastDecimalDegreeFormat = s_lastDecimalDegreeFormat.Replace("X", nDigits.ToString());
            s_lastDigits = nDigits;
            return s_lastDecimalDegreeFormat;
        }

        private static string GetHexDegreeFormat(int nDigits)
        {
            if (nDigits == s_lastHexDigits)
                return s_lastHexDecimalDegreeFormat;

            // With 0 digits the seconds slot becomes {3:00}. With 2 digits it becomes {3:00.00},
            // so seconds print like 08.40 followed by a double quote.
            s_lastHexDecimalDegreeFormat = "{0}{1:00}°{2:00}'{3:X}\"";
            if (nDigits == 0)
            {
                s_lastHexDecimalDegreeFormat = s_lastHexDecimalDegreeFormat.Replace("X", "00");
            }
            else
            {
                s_lastHexDecimalDegreeFormat = s_lastHexDecimalDegreeFormat.Replace("X", "00." + new string('0', nDigits));
            }

            s_lastHexDigits = nDigits;

            return s_lastHexDecimalDegreeFormat;
        }

        public static string FormatAsDegree(float f, bool useDecimalDegree, int nDigits)
        {
            // Negative digit counts are treated as 0. The sign is taken before Abs, and 0 counts
            // as positive.
            nDigits = Math.Max(0, nDigits);
            char chVZ = f >= 0f ? '+' : '-';

            float gradVolle;
            float min;
            float sek;

            float wert = Math.Abs(f);

            if (useDecimalDegree)
            {
                string formatStr = GetDecimalDegreeFormat(nDigits);
                return string.Format(formatStr, chVZ, wert);
            }
            else
            {
                // Trace for 47.569: the whole degrees are 47, and the remainder 0.569 times 60 is
                // 34.14, giving 34 minutes. Then 0.14 times 60 leaves about 8.4 seconds, which
                // print with two-digit padding.
                gradVolle = (float)Math.Floor(wert);
                wert -= gradVolle;
                wert *= 60f;
                min = (float)Math.Floor(wert);
                wert -= min;
                wert *= 60f;
                // Seconds that would round to 60 are carried over into the minutes and degrees.
                sek = wert;
                // Rounding uses the same decimal count as the output, capped at 15 because
                // Math.Round accepts no more. With 0 digits, 59.6 seconds rounds to 60, so it
                // becomes 0 and one minute is added.
                if (Math.Round((double)sek, Math.Min(nDigits, 15), MidpointRounding.AwayFromZero) >= 60)
                {
                    sek = 0;
                    min += 1;
                    if (min >= 60)
                    {
                        min = 0;
                        gradVolle += 1;
                    }
                }

                string formatStr = GetHexDegreeFormat(nDigits);
                return string.Format(formatStr, chVZ, gradVolle, min, sek);
            }
        }

        public static string FormatAsDegree(float f)
        {
            // In this overload the minute-second form always uses whole seconds; DefaultDecimals
            // applies only in decimal mode.
            int nDecimals = UseDecimalDegree ? DefaultDecimals : 0;
            return FormatAsDegree(f, UseDecimalDegree, nDecimals);
        }

        public static string FormatPosition(PointF pt)
        {
            // Y is written before X, separated by a space.
            return string.Format("{0} {1}", FormatAsDegree(pt.Y), FormatAsDegree(pt.X));
        }

        public static string FormatDistance(float d)
        {
            return d.ToString();
        }

        [Flags]
        private enum ParseDegreePartFlags
        {
            Default = 0,
            AllowDecimals = 2,
            TryInvariantCulture = 4
        }

        /// <summary>
        /// Only the final split part gets the decimal and invariant-culture options. The degree and
        /// minute parts in front of it get neither.
        /// </summary>
        private static ParseDegreePartFlags GetParseDegreePartFlags(bool isLastPart)
        {
            var flags = ParseDegreePartFlags.Default;
            if (isLastPart)
            {
                flags |= ParseDegreePartFlags.AllowDecimals;
                flags |= ParseDegreePartFlags.TryInvariantCulture;
            }
            return flags;
        }

        private static float ParseDegreePart(string s, NumberFormatInfo numberFormat, ParseDegreePartFlags flags)
        {
            // Blank parts count as 0, so "47°°" yields 47 degrees.
            if (String.IsNullOrWhiteSpace(s))
                return 0f;

            IFormatProvider provider = numberFormat;
            if (provider == null)
            {
                provider = CultureInfo.InvariantCulture;
            }

            NumberStyles style = NumberStyles.Float;
            if ((flags & ParseDegreePartFlags.AllowDecimals) == ParseDegreePartFlags.AllowDecimals)
            {
                style |= NumberStyles.AllowDecimalPoint;
            }
            s = s.Trim();
            float res = 0f;
            if (float.TryParse(s, style, provider, out res) == false)
            {
                // This is a fallback for text that uses a dot where the given culture expects
                // another separator: under a comma-decimal culture, "34.139" fails first and is
                // then read with the invariant culture as 34.139. If both attempts fail, res is 0,
                // so bad input yields 0 rather than an exception.
                if ((provider != CultureInfo.InvariantCulture) && s.Contains(".") && ((flags & ParseDegreePartFlags.TryInvariantCulture) == ParseDegreePartFlags.TryInvariantCulture))
                {
                    float.TryParse(s, style, CultureInfo.InvariantCulture, out res);
                }
            }
        
            return res;
        }

        public static float ParseFromDegree(string s, NumberFormatInfo numberFormat)
        {
            // 47°34.139'
            // 47°34′08.340″

            if (s.Length == 0)
                throw new FormatException(); // graceful exception für "nix drin"

            float wert = 1f;

            char ch = s[s.Length - 1];
            // A trailing letter is removed. S or W, in either case, negates the result; any other
            // letter, such as N or E, leaves it positive.
            if (char.IsLetter(ch))
            {
                s = s.Substring(0, s.Length - 1);
                ch = char.ToUpper(ch);
                if (ch == 'S' || ch == 'W')
                    wert = -1f;
            }

            // The degree sign, apostrophe, acute accent, backtick and double quote all separate
            // parts. A trailing separator leaves an empty final part, which changes which part is
            // treated as last.
            string[] parts = s.Split('°', '\'', '´', '`', '"');

            float gradVolle = parts.Length >= 1 ? ParseDegreePart(parts[0], numberFormat, GetParseDegreePartFlags(parts.Length == 1)) : 0f;
            float min = parts.Length >= 2 ? ParseDegreePart(parts[1], numberFormat, GetParseDegreePartFlags(parts.Length == 2)) : 0f;
            float sek = 0f;

            if (gradVolle < -360f || gradVolle > 360f)
                throw new FormatException();

            // Seconds are read only when a third, non-blank part exists.
            if (parts.Length >= 3 && string.IsNullOrEmpty(parts[2].Trim()) == false)
            {
                sek = ParseDegreePart(parts[2], numberFormat, GetParseDegreePartFlags(parts.Length == 3));
            }

            // For example, 47°34'08.34" gives 47 + 34/60 + 8.34/3600, about 47.5690. A leading
            // minus, as FormatAsDegree writes it, applies to the minutes and seconds too.
            float vorzeichen = parts[0].TrimStart().StartsWith("-") ? -1f : 1f;
            return wert * (gradVolle + vorzeichen * (min / 60f + sek / 3600f));
        }
    }

    public class UseDecimalDegreesTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Offers true and false as choices, each with a resource caption, in that order.
        /// </summary>
        public UseDecimalDegreesTypeConverter()
            : base(new object[] { true, false }, new string[] { Properties.Resources.UseDecimalDegreesDezimal, Properties.Resources.UseDecimalDegreesNo })
        {
        }
    }
}
