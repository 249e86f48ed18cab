namespace BriveVik.Data.Common.DataConversion.TypeConvert
{
    /// <summary>
    /// Contract for parsing strings into typed values, offered in throwing, try-style and
    /// result-returning forms.
    /// </summary>
    public interface ITypeConverter
    {
        /// <summary>
        /// Returns false if Types are incompatible.
        /// </summary>
        bool TryStringTo<T1>(string value, out T1 result);
        /// <summary>
        /// Unlike TryStringTo, failure here surfaces from the call itself rather than a false
        /// return.
        /// </summary>
        T1 StringTo<T1>(string value);
        /// <summary>
        /// On Error returns an Exception as Value for TypeConversionProcess{t1} or null on Success 
        /// </summary>
        TypeConversionProcess<T1> StringTo<T1>(string value, TypeConvert conversionType);
    }
}
