/*
 * Lets a property grid show a numeric property with a unit after it and accept edited text with or
 * without that unit. The unit comes from the NumberWithUnitAttribute on the edited property.
 * Without a context or without that attribute, the number is shown bare and the text is parsed as
 * it is. Parsing hands the remaining text to the converter of the property's own type, so the
 * value keeps that type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Shows a number followed by the unit that the property's <see cref="NumberWithUnitAttribute"/>
    /// names ("250000 Elemente") and reads it back with or without the unit; alignment is right.
    /// </summary>
    public class NumberWithUnitConverter : System.ComponentModel.TypeConverter, IFormatAlignment
    {
        /// <summary>
        /// Null when the context, its property descriptor or the attribute is missing; otherwise
        /// the attribute's GetUnit receives the type of the component that owns the property.
        /// </summary>
        private static string GetUnit(ITypeDescriptorContext context)
        {
            PropertyDescriptor pd = context?.PropertyDescriptor;
            if (pd == null)
                return null;
            NumberWithUnitAttribute attr = pd.Attributes[typeof(NumberWithUnitAttribute)] as NumberWithUnitAttribute;
            if (attr == null)
            {
                // Reached only when the indexer lookup found nothing: each attribute is tested
                // with an 'as' cast, which also accepts subclasses of NumberWithUnitAttribute.
                foreach (Attribute a in pd.Attributes)
                {
                    attr = a as NumberWithUnitAttribute;
                    if (attr != null)
                        break;
                }
            }
            return attr?.GetUnit(pd.ComponentType);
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
            if (destinationType == typeof(string) && value is IFormattable)
            {
                // A null format means the general format of the culture, so 2.5 in a German
                // culture becomes "2,5".
                string text = ((IFormattable)value).ToString(null, culture ?? CultureInfo.CurrentCulture);
                string unit = GetUnit(context);
                // For example, 12 with unit "m" gives "12 m"; a null or empty unit leaves the
                // number alone.
                return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);

            s = s.Trim();
            string unit = GetUnit(context);
            // The unit is matched only at the end, ignoring case under the current culture, and
            // the space before it is trimmed away: "12 M" with unit "m" gives "12", while "12"
            // stays as it is.
            if (!string.IsNullOrEmpty(unit) && s.EndsWith(unit, StringComparison.CurrentCultureIgnoreCase))
                s = s.Substring(0, s.Length - unit.Length).Trim();

            // Without a property descriptor the text is parsed as double. A Nullable<int> property
            // is parsed by the int converter, so bad text surfaces as that converter's exception.
            Type targetType = context?.PropertyDescriptor?.PropertyType ?? typeof(double);
            targetType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            return System.ComponentModel.TypeDescriptor.GetConverter(targetType).ConvertFrom(context, culture ?? CultureInfo.CurrentCulture, s);
        }

        FormatAlignment IFormatAlignment.FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }
    }
}
