/*
 * Converts a capacity limit between a number and its text. When converting to text, any non-string
 * IConvertible value is turned into a double. Anything at or above float.MaxValue, and infinity or
 * NaN, becomes empty text. Other values are written with up to three decimals in the given
 * culture, or the current culture if none is given. When converting from text, the input is
 * trimmed, empty text gives float.MaxValue as a double, and negative numbers are rejected.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
/// <summary>
/// Type converter for the capacity limit of a location: a number, where double.MaxValue (or
/// float.MaxValue) stands for "no limit" and is shown empty; an empty entry stores float.MaxValue,
/// the options' "no limit".
/// </summary>
internal class ConstraintTypeConverter : TypeConverter
{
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
        if (destinationType == typeof(string) && value is IConvertible && !(value is string))
        {
            double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            // double.MaxValue is also at least float.MaxValue, so both forms of "no limit" show as
            // empty.
            if (d >= float.MaxValue || double.IsInfinity(d) || double.IsNaN(d))
            {
                return string.Empty;
            }
            // For example, 1234.5678 gives "1234.568" and 10 gives "10". The format has no group
            // separator.
            return d.ToString("0.###", culture ?? CultureInfo.CurrentCulture);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string s = value as string;
        if (s != null)
        {
            s = s.Trim();
            if (s.Length == 0)
            {
                // The value is returned as a double, so a round trip is stable: empty text becomes
                // float.MaxValue, which converts back to empty text.
                return (double)float.MaxValue;
            }
            // Group separators of the culture are accepted, so "1,500" in en-US gives 1500. Text
            // that does not parse throws FormatException from double.Parse.
            double d = double.Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, culture ?? CultureInfo.CurrentCulture);
            if (d < 0)
            {
                // A negative limit is reported like unparsable text, with the trimmed entry as the
                // message.
                throw new FormatException(s);
            }
            return d;
        }
        return base.ConvertFrom(context, culture, value);
    }
}
}
