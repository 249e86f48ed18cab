/*
 * Wraps another TypeConverter and makes parsing lenient. The value '*' and any input the inner
 * converter throws on both become null, which the range code treats as an open end. The checks on
 * which types can be converted, and all conversion to other types, go straight to the inner
 * converter.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI
{
    internal class AnalysebereichTolerantConverter : TypeConverter
    {
        private TypeConverter _InnerConverter;


        public AnalysebereichTolerantConverter( TypeConverter innerConverter )
            : base()
        {
            // Required because every member forwards to it.
            if (innerConverter == null)
                throw new ArgumentNullException( "innerConverter" );
            _InnerConverter = innerConverter;

        }


        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            return _InnerConverter.CanConvertFrom( context, sourceType );
        }


        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value )
        {
            // Only the exact string '*' matches here, without trimming, unlike the text handling
            // in AnalysebereichControl.
            if (object.Equals( value, "*" ))
                return null;
            try
            {
                return _InnerConverter.ConvertFrom( context, culture, value );
            }
            catch
            {
                return null;
            }
        }


        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            return _InnerConverter.CanConvertTo( context, destinationType );
        }


        public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
        {
            return _InnerConverter.ConvertTo( context, culture, value, destinationType );
        }
    } // class
}
