using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.Conversion
{
    /// <summary>
    /// Shows a property's value as text through the edited object's <see cref="IPropertyFormatter"/>;
    /// objects without one get the default conversion.
    /// </summary>
    public class FormattingConverter : System.ComponentModel.TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && context != null && context.PropertyDescriptor != null)
            {
                IPropertyFormatter formatter = context.Instance as IPropertyFormatter;
                if (formatter != null)
                {
                    return formatter.FormatProperty(context.PropertyDescriptor.Name, value);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
