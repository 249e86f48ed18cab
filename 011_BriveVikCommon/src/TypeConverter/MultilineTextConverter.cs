using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Text with line breaks in a one-line property grid cell: each line break is shown as the
    /// pilcrow sign (¶) and turned back into a line break when the text is entered.
    /// </summary>
    public class MultilineTextConverter : StringConverter
    {
        private const string LineBreakMarker = "\u00B6";

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                return s.Replace(LineBreakMarker, Environment.NewLine);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string s = value as string;
            if (s != null && destinationType == typeof(string))
            {
                return s.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", LineBreakMarker);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
