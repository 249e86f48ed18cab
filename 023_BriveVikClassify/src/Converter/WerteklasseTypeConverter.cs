/*
 * Converts a value class to display text only. CanConvertFrom always returns false, so no text is
 * ever parsed back into a value class.
 */
using System;

namespace BriveVik.Classify.Converter
{
    public class WerteklasseTypeConverter : System.ComponentModel.TypeConverter
    {
        public WerteklasseTypeConverter()
                : base()
        { }
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object? ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object? value, Type? destinationType)
        {
            // Null and DBNull yield an empty string. A class with a label yields that label;
            // otherwise it yields its range, e.g. von 0 and bis 10 give "0 ... 10". Any other
            // value or target type goes to the base converter.
            if (destinationType == typeof(string))
            {
                if (value == null || value == DBNull.Value) return string.Empty;
                else if (value is Werteklasse wk)
                {
                    if (!string.IsNullOrEmpty(wk.bezeichnung)) return wk.bezeichnung;
                    return string.Format("{0} ... {1}", wk.von, wk.bis);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
