/*
 * Formats numeric values as pixel text with at most two decimals, and parses such text back after
 * removing an optional "pixel" or "px" suffix. Whether parsing returns a float, an int or a double
 * depends on the edited property's type.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Shows and parses sizes given in pixels, such as hatch widths: "3 px". Input may carry the
    /// unit ("3px", "3 Pixel") or be a plain number. The parsed value has the type of the edited
    /// property (float or double; double when unknown).
    /// </summary>
    public class SizePixelConverter : System.ComponentModel.TypeConverter, IFormatAlignment
    {
        private const string Unit = "px";

        public SizePixelConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Strings and DBNull also implement IConvertible, but they are left to the base
            // conversion; every other IConvertible is widened to double first.
            if (destinationType == typeof(string) && value is IConvertible && !(value is string) && !(value is DBNull))
            {
                double d = ((IConvertible)value).ToDouble(culture ?? CultureInfo.CurrentCulture);
                // The format "0.##" drops trailing zeros: 3 gives "3 px", 2.5 gives "2.5 px" and
                // 1.256 gives "1.26 px"; the decimal separator follows the culture.
                return string.Format(culture ?? CultureInfo.CurrentCulture, "{0:0.##} {1}", d, Unit);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);

            s = s.Trim();
            // Case is ignored and at most one suffix is removed, so "3 Pixel" and "3px" both leave
            // "3".
            foreach (var unit in new[] { "pixel", "px" })
            {
                if (s.EndsWith(unit, StringComparison.OrdinalIgnoreCase))
                {
                    s = s.Substring(0, s.Length - unit.Length).TrimEnd();
                    break;
                }
            }

            // Any text left over, such as "3 pt", makes double.Parse throw FormatException;
            // NumberStyles.Float allows a sign, a decimal point and an exponent, but no thousands
            // separators.
            double d = double.Parse(s, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture);
            Type target = context?.PropertyDescriptor?.PropertyType;
            if (target == typeof(float))
                return (float)d;
            // An int property gets the rounded value: 2.6 gives 3, and 2.5 gives 2 because
            // Math.Round rounds halves to even.
            if (target == typeof(int))
                return (int)Math.Round(d);
            return d;
        }

        public FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }
    }
}
