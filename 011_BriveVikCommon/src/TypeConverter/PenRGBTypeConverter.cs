/*
 * Shows a pen as the text of its color and turns such text back into a pen. Parsing needs a pen to
 * copy, taken from the edited property or else from the last pen this instance displayed, so on a
 * fresh instance with no context a string yields null.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    public class PenRGBTypeConverter : StringConverter
    {
        /// <summary>
        /// Last pen passed to ConvertTo on this instance, for any destination type; used as the
        /// fallback template in ConvertFrom.
        /// </summary>
        private Pen m_pen;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parsing uses the edited property's current pen as the template, or else a pen
                // previously seen in ConvertTo; with none, null comes back.
                Pen template = m_pen;
                if (context != null && context.PropertyDescriptor != null && context.Instance != null)
                {
                    Pen current = context.PropertyDescriptor.GetValue(context.Instance) as Pen;
                    if (current != null) template = current;
                }
                if (template == null) return null;
                // Only the clone gets the new color, so this method leaves the template pen as it
                // is.
                Pen retPen = (Pen)template.Clone();
                retPen.Color = ColorRGBTypeConverter.ColorFromString((string)value);
                return retPen;
            }

            return base.ConvertFrom(context, culture, value);
        }


        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Pen) m_pen = (Pen)value;
            if (value is Pen && destinationType == typeof(string))
            {
                Pen pen = (Pen)value;

                return ColorRGBTypeConverter.ColorToString(pen.Color);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
