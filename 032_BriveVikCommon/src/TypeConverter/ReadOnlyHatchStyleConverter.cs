/*
 * Draws four hatch styles as small text pictures for display and keeps the property read-only. It
 * does this by refusing conversion from every type and offering no list of standard values. Every
 * other style falls through to the StringConverter base.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml.Serialization;

using BriveVik.Common.Logging;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.TypeConverter
{
    public class ReadOnlyHatchStyleConverter : System.ComponentModel.StringConverter
    {
        public ReadOnlyHatchStyleConverter()
        {

        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Value must hold a HatchStyle; null or another type makes this cast throw before any
            // case is tried.
            switch((HatchStyle)value)
            {
                case HatchStyle.Horizontal: return "======";
                case HatchStyle.Vertical: return "||||||";
                case HatchStyle.BackwardDiagonal: return @"\\\\\\";
                case HatchStyle.ForwardDiagonal: return "//////";
            }

            // Any style other than the four above, for example a cross pattern, ends up here, and
            // the base converter gives its ToString text.
            return base.ConvertTo(context, culture, value, destinationType);
        }



    }
}
