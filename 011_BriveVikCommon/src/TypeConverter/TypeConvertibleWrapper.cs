/*
 * Wraps a value of T together with the TypeConverter that TypeDescriptor reports for T, so the
 * value can be read from and written to strings, and converts implicitly to and from T. Equality
 * and hashing follow the wrapped value.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Common.TypeConverter
{
    //TypeConverter, die eine Klasse mit implicit operatoren einbindet
    public class TypeConvertibleWrapper<T>
    {
        private System.ComponentModel.TypeConverter m_Converter;

        public TypeConvertibleWrapper( T value )
        {
            this.m_Converter = TypeDescriptor.GetConverter( typeof( T ) );
            this.Value = value;
        }

        public T Value { get; set; }

        /// <summary>
        /// Value stays unchanged when the converter yields null or something that is not a T.
        /// </summary>
        public void FromString( string value )
        {
            var drop = this.m_Converter.ConvertFromString( value );
            if ( drop == null )
                return;
            // ReSharper disable once IsExpressionAlwaysTrue
            if ( !( drop is T ) )
                return;
            this.Value = (T)drop;
        }

        public override string ToString()
        {
            return this.m_Converter.ConvertToString( this.Value );
        }

        public override int GetHashCode()
        {
            if ( this.Value == null )
                return 0;
            return this.Value.GetHashCode();
        }

        /// <summary>
        /// A wrapper equals both a raw T and another wrapper holding an equal value; anything else
        /// falls back to reference equality.
        /// </summary>
        public override bool Equals( object obj )
        {
            if ( obj is T )
                return Object.Equals( this.Value, obj );
            if ( obj is TypeConvertibleWrapper<T> )
                return Object.Equals( this.Value, ( (TypeConvertibleWrapper<T>)obj ).Value );
            return base.Equals( obj );
        }

        public static implicit operator T( TypeConvertibleWrapper<T> item )
        {
            return item.Value;
        }

        /// <summary>
        /// Each implicit conversion from T creates a new wrapper and queries TypeDescriptor again.
        /// </summary>
        public static implicit operator TypeConvertibleWrapper<T>( T value )
        {
            return new TypeConvertibleWrapper<T>( value );
        }
    }
}
