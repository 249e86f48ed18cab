using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Common.Properties;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Shows a brush in the property grid as the RGB text of its colour (as ColorRGBTypeConverter
    /// does for colours) and makes a solid brush from such a text. Brushes other than solid ones
    /// are shown by their type name.
    /// </summary>
    public class BrushRGBTypeConverter : StringConverter
    {
        public BrushRGBTypeConverter()
        {
            UseSpecialColors = true;
        }

        /// <summary>
        /// True: a transparent brush is shown as the "no colour" text; false: as its RGB text.
        /// </summary>
        public bool UseSpecialColors { get; set; }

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
                if (s.Length == 0 || Resources.BrushNoColor.Equals(s))
                {
                    return new SolidBrush(Color.Transparent);
                }
                return new SolidBrush(ColorRGBTypeConverter.ColorFromString(s));
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Brush)
            {
                SolidBrush sb = value as SolidBrush;
                if (sb == null)
                {
                    return "(" + value.GetType().Name + ")";
                }
                if (sb.Color.A == 0 && UseSpecialColors)
                {
                    return Resources.BrushNoColor;
                }
                return ColorRGBTypeConverter.ColorToString(sb.Color);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
