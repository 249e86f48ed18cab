/*
 * Formats and parses angle values for editing, marked with ConvertAllways mode Never. Numbers are
 * first coerced to float, then written either as a plain number with a degree sign or through the
 * shared degree formatter, as its UseDecimalDegree switch decides. Text is parsed by the same
 * formatter, DBNull reads as zero, and IFormatAlignment reports right alignment.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.TypeConverter
{
    [ConvertAllways(ConvertAllwaysMode.Never)]
    public class DegreeFloatConverter : System.ComponentModel.SingleConverter, IFormatAlignment
    {
        #region ctors

        public DegreeFloatConverter()
        {
        }


        #endregion

        #region Methods

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            // Any convertible number, e.g. an int or double, becomes a float here so it takes the
            // degree path; strings and DBNull skip this and, not being float, go to the base
            // converter.
            if (value is IConvertible && !(value is String) && !(value is System.DBNull))
            {
                value = ((IConvertible)value).ToSingle(null);
            }
            if (!(value is float))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            else if (Interfaces.DegreeFormatter.UseDecimalDegree)
            {
                // E.g. 12.5 is written as "12.5°".
                return string.Format("{0}°", (float)value);

            }
            else
            {
                // When the formatter throws, the raw float is returned instead of text.
                try
                {
                    return Interfaces.DegreeFormatter.FormatAsDegree((float)value);

                }
                catch { return value; }
            }

        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is System.DBNull)
                return (float)0.0;
            if (!(value is string))
                return base.ConvertFrom(context, culture, value);

            string s = value as string;

            // A null culture falls back to the current culture's number format.
            return Interfaces.DegreeFormatter.ParseFromDegree(s, (culture ?? CultureInfo.CurrentCulture).NumberFormat);


        }

        FormatAlignment IFormatAlignment.FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }

        #endregion
    }
}
