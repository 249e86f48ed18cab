/*
 * Reports through a read-only flag whether the object is hidden.
 */
namespace BriveVik.Data.Interfaces
{
    public interface IHidable
    {
        bool Hidden { get; }
    }
}
