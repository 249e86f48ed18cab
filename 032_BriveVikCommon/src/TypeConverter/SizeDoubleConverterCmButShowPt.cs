using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings. Als Anzeigeeinheit wird Punkt verwendet. Ansonsten wird cm verwendet
    /// </summary>
    public class SizeDoubleConverterCmButShowPt : SizeFloatConverterCmButShowPt
    {
        /// <summary>
        /// Widens the parsed value to double for double properties. A null result becomes 0.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return Convert.ToDouble(base.ConvertFrom(context, culture, value));
        }
    }
}
