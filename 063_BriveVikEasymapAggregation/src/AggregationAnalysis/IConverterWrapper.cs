using System.ComponentModel;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis
{
    /// <summary>
    /// Takes the wrapped converter out of type converters that only wrap another one (for display
    /// or editing). A static class, since .NET Framework has no static interface members; the
    /// wrappers implement <see cref="IWrapper"/>.
    /// </summary>
    public static class IConverterWrapper
    {
        /// <summary>
        /// A type converter that only wraps another one.
        /// </summary>
        public interface IWrapper
        {
            /// <summary>
            /// The converter that is wrapped.
            /// </summary>
            TypeConverter WrappedConverter { get; }
        }

        /// <summary>
        /// Peels off all wrappers and returns the innermost converter; a converter that is no
        /// wrapper (and null) is returned as it is.
        /// </summary>
        public static TypeConverter ExtractConverter(TypeConverter converter)
        {
            while (converter is IWrapper wrapper && wrapper.WrappedConverter != null && !ReferenceEquals(wrapper.WrappedConverter, converter))
            {
                converter = wrapper.WrappedConverter;
            }
            return converter;
        }
    }
}
