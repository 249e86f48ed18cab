/*
 * A TypeConverter that forwards each overridden call to an inner converter set through
 * InnerTypeConverter, and otherwise behaves as the base TypeConverter. Each call reads the inner
 * converter afresh, so replacing it takes effect on the next call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    public class WrapperTypeConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Null until set; while null, every call below uses the base TypeConverter.
        /// </summary>
        private System.ComponentModel.TypeConverter m_innerTc;

        public System.ComponentModel.TypeConverter InnerTypeConverter
        {
            get { return this.m_innerTc; }
            set { this.m_innerTc = value; }
        }

        /// <summary>
        /// Throws InvalidOperationException when no inner converter is set.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic" )]
        private void ThrowAtInvalidInner()
        {
            if ( this.InnerTypeConverter == null )
                throw new InvalidOperationException( "Es ist kein innerer TypeConverter gesetzt." );
        }

        /// <summary>
        /// Each override passes context and arguments through unchanged, so the inner converter
        /// sees the same context this one received.
        /// </summary>
        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.CanConvertFrom( context, sourceType );
            return base.CanConvertFrom( context, sourceType );
        }

        /// <summary>
        /// With no inner converter, the base ConvertFrom handles little beyond InstanceDescriptor
        /// values and otherwise throws NotSupportedException.
        /// </summary>
        public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.ConvertFrom( context, culture, value );
            return base.ConvertFrom( context, culture, value );
        }

        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.CanConvertTo( context, destinationType );
            return base.CanConvertTo( context, destinationType );
        }

        /// <summary>
        /// With no inner converter, the base handles string targets via the value's ToString and
        /// throws NotSupportedException for other types.
        /// </summary>
        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.ConvertTo( context, culture, value, destinationType );
            return base.ConvertTo( context, culture, value, destinationType );
        }

        /// <summary>
        /// Standard values and their flags follow the inner converter; without one, the base
        /// reports none.
        /// </summary>
        public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetStandardValues( context );
            return base.GetStandardValues( context );
        }

        public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetStandardValuesExclusive( context );
            return base.GetStandardValuesExclusive( context );
        }

        public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetStandardValuesSupported( context );
            return base.GetStandardValuesSupported( context );
        }

        public override bool IsValid( ITypeDescriptorContext context, object value )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.IsValid( context, value );
            return base.IsValid( context, value );
        }

        /// <summary>
        /// Property listing and instance creation are forwarded too, so an expandable inner
        /// converter makes this one expandable.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetProperties( context, value, attributes );
            return base.GetProperties( context, value, attributes );
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetPropertiesSupported( context );
            return base.GetPropertiesSupported( context );
        }

        public override object CreateInstance( ITypeDescriptorContext context, System.Collections.IDictionary propertyValues )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.CreateInstance( context, propertyValues );
            return base.CreateInstance( context, propertyValues );
        }

        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context )
        {
            if ( this.InnerTypeConverter != null )
                return this.InnerTypeConverter.GetCreateInstanceSupported( context );
            return base.GetCreateInstanceSupported( context );
        }
    }
}
