using System;

namespace BriveVik.Data.Common.DataConversion.TypeConvert
{
    /// <summary>
    /// Outcome of one string conversion: the converted value, or the exception that stopped it
    /// (null on success).
    /// </summary>
    public class TypeConversionProcess<T1>
    {
        public TypeConversionProcess(T1 value)
        {
            Value = value;
        }

        public TypeConversionProcess(Exception exception)
        {
            Exception = exception;
        }

        public T1 Value { get; }

        public Exception Exception { get; }
    }

    /// <summary>
    /// How a string is converted: by the invariant culture or by the current culture.
    /// </summary>
    public enum TypeConvert
    {
        Invariant,
        CurrentCulture,
    }
}
