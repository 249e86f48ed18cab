/*
 * Parses and displays sizes in the same way as SizeFloatConverterCm, but ConvertFrom widens the
 * result to double so that properties of type double can use it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings.
    /// </summary>
    public class SizeDoubleConverterCm : SizeFloatConverterCm
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return Convert.ToDouble(base.ConvertFrom(context, culture, value));
        }
    }
}
