using System;
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.TypeConverter
{
    /// <summary>
    /// Bietet Zeichenelemente als Auswahlliste an; die Liste liefert die mit
    /// <see cref="WindowlessComponentEnumeratorAttribute"/> benannte Eigenschaft.
    /// </summary>
    public class WindowlessComponentConverter : LTComponentConverter
    {
        public WindowlessComponentConverter()
        {
            this.Descriptor = WindowlessComponentTypeDescriptor.Default;
        }

        protected WindowlessComponentConverter(Type filterType)
            : this()
        {
            this.filter = filterType;
        }
    }

    /// <summary>
    /// Wie <see cref="WindowlessComponentConverter"/>, bietet aber nur Elemente des Typs
    /// <typeparamref name="T"/> an.
    /// </summary>
    public class WindowlessTypedComponentConverter<T> : WindowlessComponentConverter
        where T : WindowlessComponent
    {
        public WindowlessTypedComponentConverter()
            : base(typeof(T))
        {
        }
    }
}
