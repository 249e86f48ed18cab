/*
 * Lets the component model convert LatLng values to and from strings, through the TypeConverter
 * attribute on LatLng or the shared Default instance. Both directions ignore the supplied culture
 * and use invariant formatting, so the same text parses the same way under any culture setting.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.Spatial
{
    using TypeConverter = System.ComponentModel.TypeConverter;
    public class LatLngConverter : TypeConverter
    {
        public static readonly LatLngConverter Default = new LatLngConverter();

        #region TypeConverter Members
        //source convert types
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String);
        }

        //ziel convert types
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(String);
        }

        /// <summary>
        /// Strings go to LatLng.FromString, so malformed or out-of-range text yields null instead
        /// of an exception; any other value falls through to the base TypeConverter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                //aus string entpacken
                return LatLng.FromString(CultureInfo.InvariantCulture, (string)value);
            }
            return base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
        }

        /// <summary>
        /// An empty point becomes an empty string through LatLng.ToString.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is LatLng)
            {
                return ((LatLng)value).ToString(CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, CultureInfo.InvariantCulture, value, destinationType);
        }

        #endregion
    }
}
