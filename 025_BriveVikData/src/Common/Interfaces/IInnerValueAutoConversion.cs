namespace BriveVik.Data.Common.Interfaces
{
    /// <summary>
    /// An interface that allows the <see cref="Column"/> to ask the parent <see cref="Table"/> about its preference for inner value auto conversion.
    /// </summary>
    public interface IInnerValueAutoConversion
    {
        /// <summary>
        /// Whether the inner valkues of the <see cref="Column"/> will be autmatically converted.
        /// </summary>
        /// <param name="c">The <see cref="Column"/>to be converted.</param>
        /// <returns><see langword="true"/> if the values should be converted, <see langword="false"/> otherwise.</returns>
        bool AutoConvertInnerValues(Column c);
    }
}
