/*
 * Lets an object report, read-only, whether it is hidden.
 */
namespace BriveVik.Data.Interfaces
{
    public interface IHidable
    {
        bool Hidden { get; }
    }
}
