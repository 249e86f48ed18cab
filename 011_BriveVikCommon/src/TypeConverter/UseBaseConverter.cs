/*
 * Lets a wrapper class present the properties and conversions of an object it wraps.
 * WrappedObjectAttribute on the wrapper names the property that holds the wrapped object.
 * UseBaseConverter reads that property from the context's instance, finds the wrapped object's
 * property with the same name as the one being converted, and forwards each TypeConverter call to
 * that property's converter. When a step finds nothing, the call falls back to the base
 * TypeConverter behaviour.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Because Inherited is false, a subclass of a wrapper does not see its base's attribute and
    /// needs its own; only one attribute per class is allowed.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = false )]
    public class WrappedObjectAttribute : Attribute
    {
        private readonly string m_propertyName;

        public WrappedObjectAttribute( string propertyName )
        {
            // A null name is rejected at construction, so the later property lookup by name always
            // receives a name.
            if ( propertyName == null )
                throw new ArgumentNullException( "propertyName" );

            this.m_propertyName = propertyName;
        }

        public string WrappedObjectPropertyName
        {
            get { return this.m_propertyName; }
        }
    }

    /// <summary>
    /// TypeConverter der versucht den TypeConverter des zu wrappenden Objektes zu nutzen und hilft Klassen wrappen.
    /// </summary>
    public class UseBaseConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Reads the wrapped object from the instance being edited. No context or no instance gives
        /// null; a class without the attribute, or with a name that matches no instance property,
        /// throws.
        /// </summary>
        private object GetBaseObject( ITypeDescriptorContext context )
        {
            var cxt = context;
            if ( cxt == null )
                return null;
            object instance = cxt.Instance;
            if ( instance == null )
                return null;
            Type type = instance.GetType();
            var ats = type.GetCustomAttributes( typeof( WrappedObjectAttribute ), true );
            var att = (WrappedObjectAttribute)ats.FirstOrDefault();
            if ( att == null )
                throw new Exception( String.Format( "565681857: Verwendung eines UseBaseConverter für eine Klasse ({0}), die kein BaseObject-Attribute hat.", type.FullName ) );
            // Non-public instance properties are found too, so the wrapped object can sit behind a
            // private property.
            var pi = type.GetProperty( att.WrappedObjectPropertyName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
            if ( pi == null )
                throw new Exception( String.Format( "565681858: BaseObjectAttribute der Klasse {0} liefert nicht vorhandene Eigenschaft {1}.", type.FullName, att.WrappedObjectPropertyName ) );
            // A null wrapped object makes the caller fall back to the base converter.
            return pi.GetValue( instance, null );
        }

        private System.ComponentModel.TypeConverter GetBaseTypeConverter( ITypeDescriptorContext context )
        {
            object wrappedObject = GetBaseObject( context );
            if ( wrappedObject == null )
                return null;
            if ( context.PropertyDescriptor == null )
                return null;
            // The wrapped object's property is looked up by the name of the property being
            // converted: a wrapper property Color uses the converter of the wrapped object's
            // Color.
            PropertyDescriptor pd = TypeDescriptor.GetProperties( wrappedObject )[context.PropertyDescriptor.Name];
            if ( pd == null )
                return null;
            return pd.Converter;
        }

        /// <summary>
        /// Every override has the same shape: it resolves the inner converter anew by reflection on
        /// each call and forwards when one is found, otherwise it uses the base TypeConverter.
        /// </summary>
        public override object CreateInstance( ITypeDescriptorContext context, System.Collections.IDictionary propertyValues )
        {
            // The inner converter receives the wrapper's context, whose Instance is the wrapper,
            // not the wrapped object.
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.CreateInstance( context, propertyValues );
            return base.CreateInstance( context, propertyValues );
        }

        public override bool GetCreateInstanceSupported( ITypeDescriptorContext context )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetCreateInstanceSupported( context );
            return base.GetCreateInstanceSupported( context );
        }

        public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetProperties( context, value, attributes );
            return base.GetProperties( context, value, attributes );
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetPropertiesSupported( context );
            return base.GetPropertiesSupported( context );
        }

        /// <summary>
        /// Standard values, and whether they are exclusive, come from the wrapped property's
        /// converter, so the wrapper offers the same choices.
        /// </summary>
        public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetStandardValues( context );
            return base.GetStandardValues( context );
        }

        public override bool GetStandardValuesExclusive( ITypeDescriptorContext context )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetStandardValuesExclusive( context );
            return base.GetStandardValuesExclusive( context );
        }

        public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.GetStandardValuesSupported( context );
            return base.GetStandardValuesSupported( context );
        }

        public override bool IsValid( ITypeDescriptorContext context, object value )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.IsValid( context, value );
            return base.IsValid( context, value );
        }

        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.CanConvertTo( context, destinationType );
            return base.CanConvertTo( context, destinationType );
        }

        /// <summary>
        /// Conversion in both directions goes through the wrapped property's converter, so the text
        /// shown for the wrapper matches the wrapped object's.
        /// </summary>
        public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.ConvertTo( context, culture, value, destinationType );
            return base.ConvertTo( context, culture, value, destinationType );
        }

        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.CanConvertFrom( context, sourceType );
            return base.CanConvertFrom( context, sourceType );
        }

        /// <summary>
        /// Without a context, or with no matching wrapped property, base TypeConverter conversion
        /// applies.
        /// </summary>
        public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value )
        {
            System.ComponentModel.TypeConverter tc = GetBaseTypeConverter( context );
            if ( tc != null )
                return tc.ConvertFrom( context, culture, value );
            return base.ConvertFrom( context, culture, value );
        }
    }
}
