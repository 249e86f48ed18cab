/*
 * Finds TypeConverters. For a property, it instantiates the type named in the property's
 * TypeConverterAttribute and caches that instance per type-and-property pair in a static
 * dictionary. For an object or a type, it asks TypeDescriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Common.TypeConverter
{
    public static class TypeConverterHelper
    {
        public static System.ComponentModel.TypeConverter GetTypeConverter( Type t, PropertyInfo pi )
        {
            System.ComponentModel.TypeConverter tc;
            // The key is built before the null checks. A struct key compares by its field values,
            // so the same type and PropertyInfo hit the same cache entry.
            var tp = new __TypeProp( t, pi );
            if ( t == null )
                return null;
            if ( pi == null )
                return null;
            if ( m_tcCache.TryGetValue( tp, out tc ) )
                return tc;

            // Inherited attributes count, and only the first one found is used. Properties without
            // one are not cached and are scanned again on each call.
            object[] ats = pi.GetCustomAttributes( typeof( TypeConverterAttribute ), true );
            if ( ats.Length == 0 )
                return null;

            string tpName = ( (TypeConverterAttribute)ats[0] ).ConverterTypeName;
            Type tpTc = Type.GetType( tpName );
            // The converter is created with its parameterless constructor, and that one instance
            // is handed out on every later call with this pair.
            tc = (System.ComponentModel.TypeConverter)Activator.CreateInstance( tpTc, null );
            m_tcCache[tp] = tc;
            return tc;
        }

        /// <summary>
        /// Prüft, ob ein TypeConverter für das Objekt verfügbar ist.
        /// </summary>
        public static bool TryGetDefaultConverter( object value, out System.ComponentModel.TypeConverter converter )
        {
            // True exactly when TypeDescriptor returned a converter.
            converter = TypeDescriptor.GetConverter( value );
            bool b = converter != null;
            return b;
        }

        /// <summary>
        /// Prüft, ob ein TypeConverter für den Typen verfügbar ist.
        /// </summary>
        public static bool TryGetDefaultConverter( Type t, out System.ComponentModel.TypeConverter converter )
        {
            converter = TypeDescriptor.GetConverter( t );
            bool b = t != null;
            return b;
        }

        /// <summary>
        /// Cache für TypeConvreter
        /// </summary>
        static Dictionary<__TypeProp, System.ComponentModel.TypeConverter> m_tcCache = new Dictionary<__TypeProp, System.ComponentModel.TypeConverter>();

        struct __TypeProp
        {
            public Type Typ;
            public PropertyInfo Pi;

            public __TypeProp( Type typ, PropertyInfo pi )
            {
                Typ = typ;
                Pi = pi;
            }
        }
    }
}
