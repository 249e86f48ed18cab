/*
 * Read-only ObjectDescription and EditHints strings that describe an object for editing.
 */
namespace BriveVik.Common.Interfaces
{
    public interface IEditingMetaDescription
    {
        string ObjectDescription { get; }
        string EditHints { get; }
    }
}
