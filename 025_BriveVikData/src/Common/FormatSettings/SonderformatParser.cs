/*
 * Turns text shown in a special number format back into a number of the requested numeric type.
 * Parse trims the text and, by format, reads a scaled leading number, degrees, a length or area
 * with an optional unit, bare ISBN digits or a duration; every path yields a double that is
 * finally converted to the target type with Culture. CanParse lists the targets and formats Parse
 * handles, and any other format makes Parse throw NotSupportedException. Numbers go through
 * ParseNumber, which tries Culture first and then again without spaces and apostrophes.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Data.Common.FormatSettings
{
    /// <summary>
    /// Reads text shown in a special format (<see cref="SonderformatType"/>) back into the value
    /// it was made from: thousands, millions and billions, degrees, distances and areas with their
    /// unit, ISBN numbers and durations in seconds.
    /// </summary>
    public class SonderformatParser
    {
        private readonly SonderformatType m_Type;

        public SonderformatParser(SonderformatType type)
        {
            m_Type = type;
        }

        private CultureInfo _Culture;
        /// <summary>
        /// The culture the numbers are read with; without one the current culture is used.
        /// </summary>
        public CultureInfo Culture
        {
            // A null value falls back to the culture current at each read, not the one current
            // when it was set.
            get { return _Culture ?? CultureInfo.CurrentCulture; }
            set { _Culture = value; }
        }

        /// <summary>
        /// Only numeric targets can be parsed, and only for the special formats known here.
        /// </summary>
        public bool CanParse(Type t)
        {
            if (t == null)
            {
                return false;
            }
            if (!(t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(int) || t == typeof(long)))
            {
                return false;
            }
            switch (m_Type)
            {
                case SonderformatType.Tausend:
                case SonderformatType.Millionen:
                case SonderformatType.Milliarden:
                case SonderformatType.GradAutoFormat:
                case SonderformatType.GradDDMMSS:
                case SonderformatType.GradDezimal:
                case SonderformatType.MeterAutoFormat:
                case SonderformatType.Meter:
                case SonderformatType.Kilometer:
                case SonderformatType.KilometerAlsKilometer:
                case SonderformatType.KilometerAlsMeter:
                case SonderformatType.Quadratmeter:
                case SonderformatType.Quadratkilometer:
                case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                case SonderformatType.QuadratkilometerAlsQuadratmeter:
                case SonderformatType.ISBN_A:
                case SonderformatType.ISBN_B:
                case SonderformatType.ISBN_C:
                case SonderformatType.SekundenAlsSekunden:
                case SonderformatType.SekundenAlsMinuten:
                case SonderformatType.SekundenAlsStunden:
                case SonderformatType.SekundenAlsTimespan:
                case SonderformatType.SekundenAlsUhrzeit:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses <paramref name="str"/> and returns the value as <paramref name="t"/>. Text that
        /// does not fit the format throws a <see cref="FormatException"/>.
        /// </summary>
        public object Parse(string str, Type t)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }
            str = str.Trim();
            double val;
            switch (m_Type)
            {
                case SonderformatType.Tausend:
                    // The number in front is scaled by the format's factor: with a German culture,
                    // "3,5 Mio." under Millionen gives 3.5 × 1,000,000 = 3,500,000.
                    val = ParseLeadingNumber(str) * 1000.0;
                    break;
                case SonderformatType.Millionen:
                    val = ParseLeadingNumber(str) * 1000000.0;
                    break;
                case SonderformatType.Milliarden:
                    val = ParseLeadingNumber(str) * 1000000000.0;
                    break;
                case SonderformatType.GradAutoFormat:
                case SonderformatType.GradDDMMSS:
                case SonderformatType.GradDezimal:
                    val = ParseDegree(str);
                    break;
                case SonderformatType.MeterAutoFormat:
                case SonderformatType.Meter:
                case SonderformatType.Kilometer:
                    // Meter, MeterAutoFormat and Kilometer read into meters and the KilometerAls
                    // formats into kilometres; DefaultDisplayUnit only decides the unit of text
                    // without one, so "2,5" under Kilometer counts as kilometres.
                    val = ParseDistance(str, MetricUnit.Meter, DefaultDisplayUnit(), false);
                    break;
                case SonderformatType.KilometerAlsKilometer:
                case SonderformatType.KilometerAlsMeter:
                    val = ParseDistance(str, MetricUnit.Kilometer, DefaultDisplayUnit(), false);
                    break;
                case SonderformatType.Quadratmeter:
                case SonderformatType.Quadratkilometer:
                    val = ParseDistance(str, MetricUnit.Meter, DefaultDisplayUnit(), true);
                    break;
                case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                case SonderformatType.QuadratkilometerAlsQuadratmeter:
                    val = ParseDistance(str, MetricUnit.Kilometer, DefaultDisplayUnit(), true);
                    break;
                case SonderformatType.ISBN_A:
                case SonderformatType.ISBN_B:
                case SonderformatType.ISBN_C:
                    // Every non-digit is dropped, so separators such as dashes do not matter:
                    // "1-23-456" gives 123456.
                    val = ParseDigitsOnly(str);
                    break;
                case SonderformatType.SekundenAlsSekunden:
                case SonderformatType.SekundenAlsMinuten:
                case SonderformatType.SekundenAlsStunden:
                case SonderformatType.SekundenAlsTimespan:
                case SonderformatType.SekundenAlsUhrzeit:
                    val = ParseSeconds(str);
                    break;
                default:
                    throw new NotSupportedException(m_Type.ToString());
            }
            // Convert.ChangeType to int or long rounds to the nearest whole number with ties to
            // even (2.5 becomes 2) and throws OverflowException when the double does not fit.
            return Convert.ChangeType(val, t, Culture);
        }

        /// <summary>
        /// The unit the format shows when the text names none.
        /// </summary>
        private MetricUnit DefaultDisplayUnit()
        {
            switch (m_Type)
            {
                case SonderformatType.Kilometer:
                case SonderformatType.KilometerAlsKilometer:
                case SonderformatType.Quadratkilometer:
                case SonderformatType.QuadratkilometerAlsQuadratkilometer:
                    return MetricUnit.Kilometer;
                default:
                    return MetricUnit.Meter;
            }
        }

        /// <summary>
        /// Group 1 is an optional sign, then digits mixed with spaces, dots, commas and apostrophes
        /// ending in a digit, with an optional exponent; group 2 is the rest after any whitespace.
        /// "1.500 m" splits into "1.500" and "m"; text without a digit fails the match.
        /// </summary>
        private static readonly Regex s_NumberAndRest = new Regex(@"^\s*([-+]?[\d\s.,'’]*\d(?:[eE][-+]?\d+)?)\s*(.*)$", RegexOptions.Compiled);

        private double ParseNumber(string s)
        {
            double d;
            // NumberStyles.Any accepts a sign, the decimal and group separators of Culture and a
            // currency symbol.
            if (double.TryParse(s.Trim(), NumberStyles.Any, Culture, out d))
            {
                return d;
            }
            // Spaces and apostrophes may stand as thousands separators.
            if (double.TryParse(s.Replace(" ", "").Replace("'", "").Replace("’", ""), NumberStyles.Any, Culture, out d))
            {
                return d;
            }
            throw new FormatException(s);
        }

        /// <summary>
        /// Reads the number at the start and ignores the text behind it (e.g. "3,5 Mio.").
        /// </summary>
        private double ParseLeadingNumber(string str)
        {
            Match m = s_NumberAndRest.Match(str);
            if (!m.Success)
            {
                throw new FormatException(str);
            }
            return ParseNumber(m.Groups[1].Value);
        }

        /// <summary>
        /// Reads a number followed by a unit ("1.500 m", "2,5 km²"). The value is returned in
        /// <paramref name="sourceUnit"/>; a text without a unit is taken in
        /// <paramref name="displayUnit"/>.
        /// </summary>
        private double ParseDistance(string str, MetricUnit sourceUnit, MetricUnit displayUnit, bool quadrat)
        {
            Match m = s_NumberAndRest.Match(str);
            if (!m.Success)
            {
                throw new FormatException(str);
            }
            double number = ParseNumber(m.Groups[1].Value);
            string unitText = m.Groups[2].Value.Trim();
            if (quadrat)
            {
                // Both "²" and a plain "2" are stripped from the end, so "km²" and "km2" are both
                // looked up as "km".
                unitText = unitText.TrimEnd('²', '2').Trim();
            }
            MetricUnit unit = displayUnit;
            if (unitText.Length > 0)
            {
                unit = MetricUnitTypeConverter.FromString(unitText, MetricUnit.Invalid);
                if (unit == MetricUnit.Invalid)
                {
                    // A second lookup with lower-cased text gives upper-case text such as "KM"
                    // another chance; a unit still unknown throws.
                    unit = MetricUnitTypeConverter.FromString(unitText.ToLowerInvariant(), MetricUnit.Invalid);
                }
                if (unit == MetricUnit.Invalid)
                {
                    throw new FormatException(str);
                }
            }
            if (unit == sourceUnit)
            {
                return number;
            }
            double factor = (1.0).ChangeUnit(unit, sourceUnit);
            if (quadrat)
            {
                // Areas scale by the square of the length factor: a factor of 1000 becomes
                // 1,000,000.
                factor = factor * factor;
            }
            return number * factor;
        }

        /// <summary>
        /// Reads decimal degrees ("+12.500°") or degrees, minutes and seconds
        /// ("+12°30'07.25\"").
        /// </summary>
        private double ParseDegree(string str)
        {
            string s = str.Trim();
            // The sign is taken off before splitting so it applies to the whole sum: "-12°30'"
            // gives -(12 + 30/60) = -12.5, not -12 + 0.5 = -11.5.
            bool negative = false;
            if (s.StartsWith("-"))
            {
                negative = true;
                s = s.Substring(1);
            }
            else if (s.StartsWith("+"))
            {
                s = s.Substring(1);
            }
            // Degree, minute and second marks and spaces all split the text, so "12°30'" and "12
            // 30" both give the parts 12 and 30; more than three parts throw.
            string[] parts = s.Split(new char[] { '°', '\'', '′', '"', '″', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Length > 3)
            {
                throw new FormatException(str);
            }
            double result = ParseNumber(parts[0]);
            if (parts.Length > 1)
            {
                result += ParseNumber(parts[1]) / 60.0;
            }
            if (parts.Length > 2)
            {
                result += ParseNumber(parts[2]) / 3600.0;
            }
            return negative ? -result : result;
        }

        private double ParseDigitsOnly(string str)
        {
            string digits = Regex.Replace(str, @"[^\d]", "");
            if (digits.Length == 0)
            {
                throw new FormatException(str);
            }
            // Only digits remain, so NumberStyles.None with the invariant culture is enough;
            // leading zeros are not kept in the number.
            return double.Parse(digits, NumberStyles.None, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Matches a number with an optional dot or comma fraction followed, after optional spaces,
        /// by one of the letters d, h, m or s in either case.
        /// </summary>
        private static readonly Regex s_DurationPart = new Regex(@"(\d+(?:[.,]\d+)?)\s*([dhms])", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Reads a duration and returns it in seconds: "1d 01h 01m 01s", "25h 01m 01s",
        /// "01m 01s", "1.01:01" (days.hours:minutes), "01:01" (hours:minutes), a TimeSpan text, or
        /// a plain number of seconds.
        /// </summary>
        private double ParseSeconds(string str)
        {
            string s = str.Trim();
            // A leading minus applies to the whole duration.
            bool negative = s.StartsWith("-");
            if (negative)
            {
                s = s.Substring(1).Trim();
            }
            double result;
            MatchCollection parts = s_DurationPart.Matches(s);
            // Once any number-with-letter part matches, only those parts are summed and the rest
            // of the text, including any colon part, is ignored.
            if (parts.Count > 0)
            {
                result = 0;
                foreach (Match m in parts)
                {
                    // A comma is turned into a dot so both fraction styles parse with the
                    // invariant culture: "1,5h" gives 1.5 × 3600 = 5400.
                    double v = double.Parse(m.Groups[1].Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
                    switch (char.ToLowerInvariant(m.Groups[2].Value[0]))
                    {
                        // "1d 01h 01m 01s" gives 86400 + 3600 + 60 + 1 = 90061, and "25h 01m 01s"
                        // gives 90000 + 60 + 1, the same 90061.
                        case 'd': result += v * 86400.0; break;
                        case 'h': result += v * 3600.0; break;
                        case 'm': result += v * 60.0; break;
                        default: result += v; break;
                    }
                }
            }
            else if (s.IndexOf(':') >= 0)
            {
                TimeSpan ts;
                // Under SekundenAlsUhrzeit, hours:minutes with an optional day count and dot in
                // front is read by hand: "1.01:01" gives 86400 + 3600 + 60 = 90060 and "01:01"
                // gives 3660.
                if (m_Type == SonderformatType.SekundenAlsUhrzeit && Regex.IsMatch(s, @"^(\d+\.)?\d{1,2}:\d{1,2}$"))
                {
                    // Clock time without seconds, optionally with days in front.
                    int days = 0;
                    string clock = s;
                    int dot = s.IndexOf('.');
                    if (dot >= 0)
                    {
                        days = int.Parse(s.Substring(0, dot), CultureInfo.InvariantCulture);
                        clock = s.Substring(dot + 1);
                    }
                    string[] hm = clock.Split(':');
                    result = days * 86400.0 + int.Parse(hm[0], CultureInfo.InvariantCulture) * 3600.0 + int.Parse(hm[1], CultureInfo.InvariantCulture) * 60.0;
                }
                else if (TimeSpan.TryParse(s, Culture, out ts))
                {
                    // Other colon text is read as a TimeSpan with Culture, so "01:01:01" gives
                    // 3661 seconds.
                    result = ts.TotalSeconds;
                }
                else
                {
                    throw new FormatException(str);
                }
            }
            else
            {
                // Text with neither unit letters nor colons is a plain number of seconds, read
                // like any other number.
                result = ParseNumber(s);
            }
            return negative ? -result : result;
        }
    }
}
