/*
 * Answers whether editing should work on the formatted value.
 */
namespace BriveVik.Data.Common.FormatSettings
{
    public interface IFormatEditValue
    {
        bool ShouldEditFormattedValue();
    }
}
