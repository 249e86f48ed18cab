/*
 * A read/write Visible flag that lets callers show or hide an object.
 */
namespace BriveVik.Common.ComponentModel
{
    public interface ILTHideable
    {
        bool Visible { get; set; }
    }
}
