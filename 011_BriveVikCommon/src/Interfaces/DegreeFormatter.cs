/*
 * Formats angles as signed strings in decimal degrees or in degrees, minutes and seconds, and
 * parses such strings back to floats. Format strings are built per digit count and kept in a
 * one-entry static cache for each style, so repeated calls with the same count reuse the string.
 * The parameterless overloads follow the static UseDecimalDegree switch and DefaultDecimals.
 */
using BriveVik.Common.Properties;
using System;
using System.Globalization;


namespace BriveVik.Common.Interfaces
{
    public static class DegreeFormatter
    {
		static string s_lastDecimalDegreeFormat = null;
		static int s_lastDigits = -1;

		static string s_lastHexDecimalDegreeFormat = null;
		static int s_lastHexDigits = -1;

		/// <summary>
		/// Builds e.g. "{0}{1:F5}°" for 5 digits: sign, then the absolute value with that many
		/// decimals.
		/// </summary>
		private static string GetDecimalDegreeFormat(int nDigits)
		{
			if (nDigits == s_lastDigits)
			{
				return s_lastDecimalDegreeFormat;
			}
			s_lastDecimalDegreeFormat = "{0}{1:FX}°".Replace("X", nDigits.ToString());
			s_lastDigits = nDigits;
			return s_lastDecimalDegreeFormat;
		}
		/// <summary>
		/// Seconds take "00" for 0 digits or "00." plus that many zeros, e.g. 2 digits give a
		/// seconds field of "{3:00.00}".
		/// </summary>
		private static string GetHexDegreeFormat(int nDigits)
		{
            if (nDigits == s_lastHexDigits)
            {
				return s_lastHexDecimalDegreeFormat;
			}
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
        #region Public Static Methoden
        public static bool UseDecimalDegree = false;

        public static string FormatAsDegree(float f, bool useDecimalDegree, int nDigits)
        {
			// Negative digit counts are treated as 0, and the sign is '+' for zero and positive
			// values.
			nDigits = Math.Max(0, nDigits);
            char vz;
            if (f >= 0)
            {
                vz = '+';
            }
            else
            {
                vz = '-';
            }
			float af = Math.Abs(f);
            string format;
            if (useDecimalDegree)
            {
				format = GetDecimalDegreeFormat(nDigits);
				return string.Format(format, vz, af);
            }

            // Splits the absolute value into whole degrees and whole minutes, with the rest as
            // fractional seconds; 12.5 gives 12°, 30' and 0".
            float deg = (float)Math.Floor((double)af);
            af -= deg;
            af *= 60;
            float min = (float)Math.Floor((double)af);
            af -= min;
            af *= 60;
            float sec = af;
            // If seconds would print as 60 at the chosen precision they carry into minutes and
            // possibly degrees, e.g. 59.9996 at 2 digits becomes 0 with one more minute; digits
            // are capped at 15, the most Math.Round accepts.
            if (Math.Round((double)sec, Math.Min(nDigits, 15), MidpointRounding.AwayFromZero) >= 60)
            {
                sec = 0;
                min += 1;
                if (min >= 60)
                {
                    min = 0;
                    deg += 1;
                }
            }
            format = GetHexDegreeFormat(nDigits);
			return string.Format(format, vz, deg, min, sec);
        }

        public static string FormatAsDegree(float f)
        {
            // Decimal mode uses DefaultDecimals; degree-minute-second mode shows whole seconds.
            int nDigits = UseDecimalDegree ? DefaultDecimals : 0;
            return FormatAsDegree(f, UseDecimalDegree, nDigits);
        }
        public static string FormatPosition(Drawing.PointF pt)
        {
            return string.Format("{0} {1}", FormatAsDegree(pt.X), FormatAsDegree(pt.Y));
        }

        /// <summary>
        /// Plain ToString in the current culture, without a unit.
        /// </summary>
        public static string FormatDistance(float d)
        {
            return d.ToString();
        }

        /// <summary>
        /// A trailing letter is removed and S or W makes the result negative; other letters are
        /// just dropped. Empty input throws FormatException.
        /// </summary>
        public static float ParseFromDegree(string s)
        {
            if (s.Length == 0)
            {
                throw new System.FormatException();
            }
            float vz = 1.0f;
            char end_char = s[s.Length - 1];
            if (Char.IsLetter(end_char))
            {
                s = s.Substring(0, s.Length - 1);
                end_char = Char.ToUpper(end_char);

                if ((end_char == 'S') || (end_char == 'W'))
                {
                    vz = -1.0f;
                }
            }
            if (UseDecimalDegree && s.Length > 0)
            {
                if (s[s.Length - 1] == (char)176)
                {
                    s = s.Substring(0, s.Length - 1);
                }
            }

            // In decimal mode a trailing degree sign was stripped above, so "12.5°" reaches this
            // plain-number path; the number uses the current culture and must lie within
            // -360..360.
            if (!s.Contains("°"))
            {
                float f = System.Single.Parse(s);
                if (f < -360 || f > 360)
                {
                    throw new System.FormatException();
                }
                return f * vz;

            }

            // Degrees and minutes must be whole numbers; seconds may be fractional with '.' or
            // ','. "12°30'15"N" gives 12 + 0.5 + 0.0041667 = 12.5041667.
            string[] s_degminsec = s.Split('°', '\'', '´', '`', '"');

            int deg = s_degminsec.Length >= 1 ? int.Parse(s_degminsec[0].Trim()) : 0;
            int min = s_degminsec.Length >= 2 ? int.Parse(s_degminsec[1].Trim()) : 0;
            float sec = 0;
            if (s_degminsec.Length >= 3)
            {
                if (!string.IsNullOrEmpty(s_degminsec[2].Trim()))
                {
                    string test = s_degminsec[2].Replace(',', '.');
                    // Seconds accept '.' or ',' as decimal separator; unparsable seconds throw,
                    // like degrees and minutes.
                    if (!Single.TryParse(test, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out sec))
                    {
                        throw new System.FormatException();
                    }
                }
            }

            return vz * (deg + min / 60.0f + sec / 3600.0f);
        }

		public static int DefaultDecimals = 5;
        #endregion
    }
    public class UseDecimalDegreesTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
    {
        public UseDecimalDegreesTypeConverter()
           : base(new object[] { true, false }, new string[] {
			Resources.UseDecimalDegreesDezimal, 
			Resources.UseDecimalDegreesNo
			})
        {
        }
    }
}
