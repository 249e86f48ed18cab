/*
 * Converts a float duration stored in one unit (ValueUnit) to text in another (DisplayUnit) and
 * back. ConvertTo changes the unit, picks a decimal count from the unit and the value's size, and
 * appends the unit's short name. ConvertFrom parses typed text with an optional unit word or
 * symbol and returns the value in ValueUnit. Both directions go through the virtual
 * InternalChangeUnit and the per-unit seconds factors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BriveVik.Common.TypeConverter
{
    public class TimeSpanConverter : System.ComponentModel.SingleConverter, IFormatAlignment
    {
        /// <summary>
        /// The static field initializers at the end of the class run before this body, so both
        /// dictionaries exist when they are filled. Parsing looks up lowercased text, so every key
        /// is lowercase. Single-glyph double-prime marks map to minutes, and doubled marks map to
        /// seconds.
        /// </summary>
        static TimeSpanConverter()
        {
            s_unitToString.Add(TimeSpanConverterMeasurementUnit.Seconds, "s");
            s_unitToString.Add(TimeSpanConverterMeasurementUnit.Minutes, "min");
            s_unitToString.Add(TimeSpanConverterMeasurementUnit.Hours, "h");
            s_unitToString.Add(TimeSpanConverterMeasurementUnit.Days, "d");

            s_stringToUnit.Add("s", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("sec", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("sek", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("seconds", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("sekunden", TimeSpanConverterMeasurementUnit.Seconds);

            s_stringToUnit.Add("min", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("m", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("minutes", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("minuten", TimeSpanConverterMeasurementUnit.Minutes);

            s_stringToUnit.Add("h", TimeSpanConverterMeasurementUnit.Hours);
            s_stringToUnit.Add("hh", TimeSpanConverterMeasurementUnit.Hours);
            s_stringToUnit.Add("std", TimeSpanConverterMeasurementUnit.Hours);
            s_stringToUnit.Add("hours", TimeSpanConverterMeasurementUnit.Hours);
            s_stringToUnit.Add("stunden", TimeSpanConverterMeasurementUnit.Hours);

            s_stringToUnit.Add("d", TimeSpanConverterMeasurementUnit.Days);
            s_stringToUnit.Add("dd", TimeSpanConverterMeasurementUnit.Days);
            s_stringToUnit.Add("t", TimeSpanConverterMeasurementUnit.Days);
            s_stringToUnit.Add("tg", TimeSpanConverterMeasurementUnit.Days);
            s_stringToUnit.Add("days", TimeSpanConverterMeasurementUnit.Days);
            s_stringToUnit.Add("tage", TimeSpanConverterMeasurementUnit.Days);

            s_stringToUnit.Add("″", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("''", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("ʺ", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("‶", TimeSpanConverterMeasurementUnit.Minutes);
            s_stringToUnit.Add("′′", TimeSpanConverterMeasurementUnit.Seconds);
            s_stringToUnit.Add("ʹʹ", TimeSpanConverterMeasurementUnit.Seconds);
        }

        /// <summary>
        /// When true, a unit typed by the user becomes the new DisplayUnit.
        /// </summary>
        bool m_bRememberUserUnit = true;


        /// <summary>
        /// Text shown for a zero value and also accepted as zero when parsing, compared ignoring
        /// case. A null or empty value disables both uses.
        /// </summary>
        string m_0Representation;

        public TimeSpanConverter(TimeSpanConverterMeasurementUnit defUnit)
        {
            ValueUnit = defUnit;
            m_displayUnit = defUnit;
            AdditionalDigits = 2;
        }

        protected TimeSpanConverterMeasurementUnit ValueUnit
        {
            get { return m_valueUnit; }
            set { m_valueUnit = value; }
        }

        public TimeSpanConverterMeasurementUnit DisplayUnit
        {
            get { return m_displayUnit; }
            set { m_displayUnit = value; }
        }

        public bool RememberUserUnit
        {
            get { return m_bRememberUserUnit; }
            set { m_bRememberUserUnit = value; }
        }

        public string RepresentationOf0
        {
            get { return m_0Representation; }
            set { m_0Representation = value; }
        }

        private float ToUserUnit(float f)
        {
            return InternalChangeUnit(f, ValueUnit, DisplayUnit);
        }

        private float ToObjectDefinedUnit(float f)
        {
            return InternalChangeUnit(f, DisplayUnit, ValueUnit);
        }

        /// <summary>
        /// Override point for both directions: ToUserUnit and ToObjectDefinedUnit reach ChangeUnit
        /// only through here.
        /// </summary>
        protected virtual float InternalChangeUnit(float f, TimeSpanConverterMeasurementUnit unitFrom, TimeSpanConverterMeasurementUnit unitTo)
        {
            return ChangeUnit(f, unitFrom, unitTo);
        }

        /// <summary>
        /// Rechnet f von Einheit unitFrom nach unitTo um.
        /// </summary>
        public static float ChangeUnit(float f, TimeSpanConverterMeasurementUnit unitFrom, TimeSpanConverterMeasurementUnit unitTo)
        {
            if (unitFrom == unitTo)
                return f;
            // Converts through seconds, indexing the factor array by the unit's integer value. For
            // example, 90 minutes becomes 90 × 60 = 5400 seconds, and dividing by 3600 gives 1.5
            // hours.
            f *= s_convFaktorsToSeconds[(int)unitFrom];
            f /= s_convFaktorsToSeconds[(int)unitTo];

            return f;
        }

        /// <summary>
        /// Rechnet f von Einheit unitFrom nach unitTo um.
        /// </summary>
        public static double ChangeUnit(double f, TimeSpanConverterMeasurementUnit unitFrom, TimeSpanConverterMeasurementUnit unitTo)
        {
            if (unitFrom == unitTo)
                return f;
            f *= s_convFaktorsToSeconds[(int)unitFrom];
            f /= s_convFaktorsToSeconds[(int)unitTo];

            return f;
        }

        private float ParseUserInput(string s)
        {
            s = s.Trim();
            // Lowercasing here is why every unit key is stored in lowercase.
            s = s.ToLower();

            if (s.Length == 0)
                return 0.0f;
            if (!string.IsNullOrEmpty(m_0Representation) && s.Equals(m_0Representation, StringComparison.CurrentCultureIgnoreCase))
                return 0.0f;

            string[] strings = s.Split(' ');
            if (strings.Length == 1)
            {
                try
                {
                    // With no space between number and unit, the longest matching key wins. So
                    // "2hh" splits into "2" and "hh" instead of matching "h", and "90min" splits
                    // into "90" and "min".
                    foreach (var item in s_stringToUnit.Keys.OrderByDescending(_s => _s.Length))
                    {
                        if (s.ToUpper().EndsWith(item.ToUpper()))
                        {
                            strings = new string[2];
                            strings[1] = item;
                            strings[0] = s.Substring(0, s.Length - item.Length);
                            break;
                        }
                    }
                }
                catch
                {
                }
            }

            string scontent = null;
            string sunit = null;
            // Two shapes are accepted: number and unit separated by one space, or by two spaces,
            // which leaves an empty middle token. Anything else is parsed as a bare number in the
            // display unit.
            if (strings.Length == 2 && s_stringToUnit.ContainsKey(strings[1]))
            {
                scontent = strings[0];
                sunit = strings[1];
            }
            else if (strings.Length == 3 && s_stringToUnit.ContainsKey(strings[2]) && String.IsNullOrWhiteSpace(strings[1]))
            {
                scontent = strings[0];
                sunit = strings[2];
            }

            if (scontent != null && sunit != null)
            {
                float f = 0.0f;
                // Example with ValueUnit seconds and DisplayUnit minutes, input "2 h": remembering
                // switches DisplayUnit to hours and keeps 2, otherwise 2 hours become 120 minutes.
                // Either way the result is 7200 seconds; only the later display differs.
                if (RememberUserUnit)
                {
                    DisplayUnit = s_stringToUnit[sunit];
                    f = float.Parse(scontent);
                }
                else
                {
                    f = float.Parse(scontent);
                    f = ChangeUnit(f, s_stringToUnit[sunit], DisplayUnit);
                }
                return ToObjectDefinedUnit(f);
            }
            else
            {
                // float.Parse uses the current culture and throws FormatException for text that is
                // not a number.
                float f = float.Parse(s);
                return ToObjectDefinedUnit(f);
            }
        }

        public int AdditionalDigits { get; set; }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only float and double values are handled here; null and other types go to the base
            // converter.
            if (value == null || (value.GetType() != typeof(float) && value.GetType() != typeof(double)))
                return base.ConvertTo(context, culture, value, destinationType);

            float f = Convert.ToSingle(value);
            if (!string.IsNullOrEmpty(m_0Representation) && f == 0.0)
                return m_0Representation;

            f = ToUserUnit(f);

            // Decimals start from the display unit's base count and grow, up to 7, until a nonzero
            // value no longer rounds to 0. For 0.004 minutes the count goes 0, 1, 2, 3, and the
            // log step then gives 2.4 + 2, truncated to 4, so the text reads "0.0040 min".
            int nDigits = s_unitDigits[(int)DisplayUnit];
            while (f != 0.0f && Math.Round(f, nDigits) == 0.0 && nDigits < 7)
            {
                nDigits++;
            }

            // Small values get extra decimals. For 0.05, -log10 is about 1.3, and 1.3 + 2
            // truncates to 3 decimals. When f is 0, log10 is -infinity, so the adjustment is
            // skipped and nDigits is kept.
            double log10 = Math.Log10(Math.Abs(f));
            if (f != 0.0f)
                nDigits = Math.Max(nDigits, (int)(-log10 + AdditionalDigits));
            string res = f.ToString("F" + nDigits.ToString());

            return string.Format("{0} {1}", res, s_unitToString[DisplayUnit]);
        }

        public static string GetUnitAsString(TimeSpanConverterMeasurementUnit unit)
        {
            // Returns null for a unit that has no short name.
            string m_retVal = null;
            s_unitToString.TryGetValue(unit, out m_retVal);
            return m_retVal;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value.GetType() != typeof(string))
                return base.ConvertFrom(context, culture, value);

            // Returns a float in ValueUnit, and parsing may change DisplayUnit as a side effect.
            float f = ParseUserInput((string)value);
            return f;
        }

        private TimeSpanConverterMeasurementUnit m_valueUnit;

        private TimeSpanConverterMeasurementUnit m_displayUnit;

        /// <summary>
        /// Seconds per unit: 1, 60, 3600 and 86400.
        /// </summary>
        private static float[] s_convFaktorsToSeconds = new float[] { 1f, 60f, 60 * 60f, 60 * 60 * 24f };
        /// <summary>
        /// Base decimal counts per display unit, indexed the same way as the factors.
        /// </summary>
        private static int[] s_unitDigits = new int[] { 0, 0, 1, 2 };
        private static Dictionary<string, TimeSpanConverterMeasurementUnit> s_stringToUnit = new Dictionary<string, TimeSpanConverterMeasurementUnit>();
        private static Dictionary<TimeSpanConverterMeasurementUnit, string> s_unitToString = new Dictionary<TimeSpanConverterMeasurementUnit, string>();

        /// <summary>
        /// This is the same character as the key that parses as minutes.
        /// </summary>
        public const string Zollzeichen = "″";

        public FormatAlignment FormatAlignment { get { return FormatAlignment.Horizontal; } }
    }
    public class TimeSpanConverterSecondsButShowMinutes : TimeSpanConverter
    {
        public TimeSpanConverterSecondsButShowMinutes() : base(TimeSpanConverterMeasurementUnit.Seconds)
        {
            // Values are stored in seconds but shown in minutes, so 90 seconds displays as "1.5
            // min".
            DisplayUnit = TimeSpanConverterMeasurementUnit.Minutes;
        }

        /// <summary>
        /// This one instance is shared: with RememberUserUnit on, a unit typed through it changes
        /// DisplayUnit for every user of Instance.
        /// </summary>
        public static TimeSpanConverterSecondsButShowMinutes Instance { get; private set; } = new TimeSpanConverterSecondsButShowMinutes();
    }
}
