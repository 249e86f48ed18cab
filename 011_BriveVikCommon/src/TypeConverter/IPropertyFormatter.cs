namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// used for classes, which can apply formattings and other
    /// transformations to a properties value
    /// </summary>
    public interface IPropertyFormatter
    {
        /// <summary>
        /// Returns the formatted text for a property's value.
        /// </summary>
        string FormatProperty (string property, object value);
    }
}
