/*
 * Translates between MetricUnit values and their text forms for XML through two static
 * dictionaries that the static constructor fills once and all instances share. ConvertTo writes
 * one short text per unit, and ConvertFrom reads that text plus English and German words and
 * several double-prime characters. Each instance puts a LastLookupCache in front of each lookup,
 * and the factory passed to it does the real dictionary search. Text that matches no key becomes
 * MetricUnit.Pt instead of raising an error.
 */
using System.ComponentModel;
using System;
using System.Globalization;
using System.Collections.Generic;
using BriveVik.Common.Collections;

namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// A type converter for reading and writing metric units in xml.
    /// </summary>
    public class MetricUnitTypeConverter : System.ComponentModel.TypeConverter
    {
        #region Instance

        /// <summary>
        /// MetricUnitTypeConverter is a singleton.
        /// </summary>
        public static MetricUnitTypeConverter Instance { get; private set; } = new MetricUnitTypeConverter();
        #endregion

        public MetricUnitTypeConverter() {
        }

        #region Conversion from Texts to MetricUnit

        /// <summary>
        /// The static field initializers below run before this body, so both dictionaries already
        /// exist when Add is called. Dictionary.Add throws on a duplicate key, so adding an alias
        /// that is already listed makes type initialization fail.
        /// </summary>
        static MetricUnitTypeConverter() {
            s_unitToString.Add(MetricUnit.Cm, "cm");
            s_unitToString.Add(MetricUnit.Mm, "mm");
            s_unitToString.Add(MetricUnit.Pt, "pt");
            s_unitToString.Add(MetricUnit.M, "m");
            s_unitToString.Add(MetricUnit.Km, "km");
            // Inch is written as the Zollzeichen character, and reading accepts it along with the
            // alternatives listed further down.
            s_unitToString.Add(MetricUnit.Inch, Zollzeichen);
            s_unitToString.Add(MetricUnit.Doc, "doc");
            s_unitToString.Add(MetricUnit.Twip, "twip");
            s_unitToString.Add(MetricUnit.UsMile, "mi");
            s_unitToString.Add(MetricUnit.Yard, "yd");
            s_unitToString.Add(MetricUnit.Foot, "ft");
            s_unitToString.Add(MetricUnit.CssPixel, "px");


            // Centimeter.
            s_stringToUnit.Add("cm", MetricUnit.Cm);
            // Keys are matched with the default case-sensitive string comparer, so "Cm" or "CM" is
            // not found and falls back to the caller's default.
            s_stringToUnit.Add("centimeter", MetricUnit.Cm);
            s_stringToUnit.Add("zentimeter", MetricUnit.Cm);

            // Millimeter.
            s_stringToUnit.Add("mm", MetricUnit.Mm);
            s_stringToUnit.Add("millimeter", MetricUnit.Mm);

            // Punkt.
            s_stringToUnit.Add("pt", MetricUnit.Pt);
            s_stringToUnit.Add("punkt", MetricUnit.Pt);

            // Meter.
            s_stringToUnit.Add("m", MetricUnit.M);

            // Kilometer.
            s_stringToUnit.Add("km", MetricUnit.Km);
            // "meter" and "meters" map to M even though they sit under the Kilometer heading.
            s_stringToUnit.Add("meter", MetricUnit.M);
            s_stringToUnit.Add("meters", MetricUnit.M);
            s_stringToUnit.Add("kilometer", MetricUnit.Km);
            s_stringToUnit.Add("kilometers", MetricUnit.Km);

            // Zoll.
            s_stringToUnit.Add(Zollzeichen, MetricUnit.Inch);
            // These aliases accept two apostrophes, modifier letters and prime characters, so
            // hand-typed inch marks read as Inch.
            s_stringToUnit.Add("''", MetricUnit.Inch);
            s_stringToUnit.Add("zoll", MetricUnit.Inch);
            s_stringToUnit.Add("inch", MetricUnit.Inch);
            s_stringToUnit.Add("in", MetricUnit.Inch);
            s_stringToUnit.Add("ʺ", MetricUnit.Inch);
            s_stringToUnit.Add("‶", MetricUnit.Inch);
            s_stringToUnit.Add("′′", MetricUnit.Inch);
            s_stringToUnit.Add("ʹʹ", MetricUnit.Inch);

            // doc.
            s_stringToUnit.Add("doc", MetricUnit.Doc);

            // Twentieth printer's point (twip).
            s_stringToUnit.Add("twip", MetricUnit.Twip);

            // Miles.
            s_stringToUnit.Add("mi", MetricUnit.UsMile);
            s_stringToUnit.Add("mile", MetricUnit.UsMile);
            s_stringToUnit.Add("miles", MetricUnit.UsMile);
            s_stringToUnit.Add("meilen", MetricUnit.UsMile);

            // Yard.
            s_stringToUnit.Add("yd", MetricUnit.Yard);
            s_stringToUnit.Add("yard", MetricUnit.Yard);
            s_stringToUnit.Add("yards", MetricUnit.Yard);

            // Foot.
            s_stringToUnit.Add("ft", MetricUnit.Foot);
            s_stringToUnit.Add("foot", MetricUnit.Foot);
            s_stringToUnit.Add("feet", MetricUnit.Foot);
            s_stringToUnit.Add("fuß", MetricUnit.Foot);
        }
        #endregion

        #region Converter

        public override bool CanConvertFrom(
            ITypeDescriptorContext context, Type sourceType) {
            // Only string input is accepted, which matches the single check that ConvertFrom
            // enforces.
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
           CultureInfo culture, object value) {
            // A null value also fails this cast and throws NotSupportedException, so FromString
            // never receives a null key here.
            string sInput = value as string;
            if (sInput == null) {
                throw new NotSupportedException(
                    "Only conversion from type string is allowed.");
            }
            // An unknown or empty text, for example "furlong", resolves to MetricUnit.Pt instead
            // of raising an error.
            return _lastStringToUnit.GetValue(
                sInput, () => FromString(sInput, MetricUnit.Pt));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType) {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
           CultureInfo culture, object value, Type destinationType) {
            MetricUnit unit;
            // Null is returned before the type check, so it passes for any destination type.
            if (value == null) { return null; }
            if (value is MetricUnit) {
                unit = (MetricUnit)value;
            } else {
                // The value type is checked before the destination type, so a non-unit value
                // throws ArgumentException even when string is requested.
                throw new ArgumentException("value is not a MetricUnit");
            }
            if (destinationType == typeof(string)) {
                // A unit with no entry in s_unitToString, such as MetricUnit.Empty, turns into
                // null because ToString's default is null.
                return _lastUnitToString.GetValue(unit, () => ToString(unit));
            } else {
                throw new NotSupportedException(
                    "Only destinationType=string allowed.");
            }
        }
        #endregion

        #region Utitlity
        /// <summary>
        /// Converts <paramref name="unit"/> to its string representation.
        /// </summary>
        /// <param name="unit">The unit whose representation shall be determined.</param>
        /// <param name="defaultValue">The default value if |<paramref name="unit"/>|
        /// is not supported.</param>
        public static string ToString(MetricUnit unit, string defaultValue = null) {
            string s = null;
            // TryGetValue sets s to null on a miss, so the explicit defaultValue return is what
            // callers see.
            if (!s_unitToString.TryGetValue(unit, out s)) {
                return defaultValue;
            }
            return s;
        }

        /// <summary>
        /// Returns the texts supported for being converted into <see cref="MetricUnit"/>.
        /// </summary>
        public static IEnumerable<string> SupportedUnitsConvertFrom() {
            // The keys include every alias, so a unit appears several times. For Inch, that is
            // Zollzeichen and eight other spellings.
            return s_stringToUnit.Keys;
        }

        /// <summary>
        /// Returns the <see cref="MetricUnit"/> being represented by <paramref name="sUnit"/>.
        /// </summary>
        /// <param name="defaultValue">If there are unknown texts. e.g. empty text.</param>
        public static MetricUnit FromString(string sUnit, MetricUnit defaultValue) {
            MetricUnit unit = defaultValue;
            // Dictionary.TryGetValue throws ArgumentNullException for a null sUnit, so only
            // non-null text reaches the default fallback.
            if (!s_stringToUnit.TryGetValue(sUnit, out unit)) {
                return defaultValue;
            }
            return unit;
        }

        /// <summary>
        /// Optimization for memo value when conversion XML.
        /// </summary>
        LastLookupCache<MetricUnit, string> _lastUnitToString =
            new LastLookupCache<MetricUnit, string>();
        /// <summary>
        /// Optimization for converting strings into units if many values
        /// will be parsed.
        /// </summary>
        LastLookupCache<string, MetricUnit> _lastStringToUnit =
            new LastLookupCache<string, MetricUnit>();
        #endregion

        /// <summary>
        /// Maps many accepted texts to one unit. It is filled only in the static constructor and is
        /// shared by every instance.
        /// </summary>
        private static Dictionary<string, MetricUnit> s_stringToUnit =
            new Dictionary<string, MetricUnit>();

        /// <summary>
        /// Holds exactly one output text per supported unit. Units not added here cannot be
        /// written.
        /// </summary>
        private static Dictionary<MetricUnit, string> s_unitToString =
            new Dictionary<MetricUnit, string>();

        /// <summary>
        /// Zollzeichen in string format.
        /// </summary>
        public const string Zollzeichen = "″";
    }
}
