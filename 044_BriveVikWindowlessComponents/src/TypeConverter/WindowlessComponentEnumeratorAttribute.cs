using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.TypeConverter
{
    /// <summary>
    /// Benennt die Eigenschaft, deren Wert die zur Auswahl angebotenen Zeichenelemente liefert.
    /// </summary>
    public class WindowlessComponentEnumeratorAttribute : LTComponentEnumeratorAttribute
    {
        public WindowlessComponentEnumeratorAttribute(string propertyName)
            : base(propertyName)
        {
        }
    }
}
