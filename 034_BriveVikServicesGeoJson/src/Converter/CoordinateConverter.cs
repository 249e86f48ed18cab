/*
 * Turns a Coordinate into the text "X,Y" and back. Both directions use the invariant culture and
 * ignore the culture argument, so a decimal point never clashes with the comma separator. String
 * is the only type handled here; every other source or target type is passed on to the
 * TypeConverter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Services.GeoJson.Converter
{
    /// <summary>
    /// Converts a Coordinate to and from its text form "X,Y" (invariant culture), as used where a
    /// point is passed as a single value, e.g. in a query string.
    /// </summary>
    public class CoordinateConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Splitting on the comma gives "1.5,2" two parts, but "1,5,2" gives three and is
                // rejected, so numbers written with a decimal comma cannot be read.
                string[] parts = text.Split(',');
                if (parts.Length != 2)
                {
                    throw new FormatException();
                }
                // Each part is trimmed and then parsed, so " 1.5 , 2 " yields X = 1.5 and Y = 2. A
                // part that is no number makes double.Parse throw.
                return new Coordinate
                {
                    X = double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                    Y = double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)
                };
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Coordinate coordinate)
            {
                // X = 1.5 and Y = -2 give "1.5,-2", the same form that ConvertFrom accepts.
                return coordinate.X.ToString(CultureInfo.InvariantCulture) + "," + coordinate.Y.ToString(CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
