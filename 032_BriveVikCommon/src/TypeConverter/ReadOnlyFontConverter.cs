/*
 * Shows a Font as read-only text in property editors. It offers no list of standard values and
 * refuses conversion from every source type, so a value can only be displayed and never typed in.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml.Serialization;

using BriveVik.Common.Logging;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    public class ReadOnlyFontConverter : System.ComponentModel.StringConverter
    {
        public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
        {
            return false;
        }

        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            return false;
        }

        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            return destinationType == typeof( string );
        }

        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            Font font = value as Font;
            // Null or any value that is not a Font gives null, even for a string target, instead
            // of going on to the base converter.
            if( font == null )
                return null;
            if( destinationType == typeof( string ) )
            {
                // The size is formatted with the current thread culture, not the culture argument;
                // for example, name Arial with size 10.5 gives "Arial 10.5" under an English
                // culture.
                return font.Name + " " + font.Size.ToString();
            }
            return base.ConvertTo( context, culture, value, destinationType );
        }



    }
}
