namespace BriveVik.Common.TypeConverter.Helper
{
    /// <summary>
    /// use this interface to determine if a type converter results
    /// in a single or multi line text
    /// </summary>
    /// <remarks>
    /// it is not possible to determine if a decimal or an integer
    /// has more than one line, but we don't want to scale the output
    /// so we have to be able to determine this
    /// </remarks>
    public interface IMultilineSupport
    {
        /// <summary>
        /// Lets callers know whether output can span several lines, since this cannot be inferred
        /// from values such as numbers.
        /// </summary>
        bool SupportsMultilineOutput { get; }
    }
}
