using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.App.Tools.Tours
{
    /// <summary>
    /// Text values in expression fields: a string is shown as a quoted literal ("text", inner
    /// quotes doubled); the quotes are taken off again when the text is read back. Text without
    /// surrounding quotes is taken as it is.
    /// </summary>
    public class QuotedStringConverter : StringConverter
    {
        private const char Quote = '"';

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null || value is DBNull)
                {
                    return string.Empty;
                }
                string s = Convert.ToString(value, culture ?? CultureInfo.CurrentCulture);
                return Quote + s.Replace("\"", "\"\"") + Quote;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                string t = s.Trim();
                if (t.Length >= 2 && t[0] == Quote && t[t.Length - 1] == Quote)
                {
                    return t.Substring(1, t.Length - 2).Replace("\"\"", "\"");
                }
                return s;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
