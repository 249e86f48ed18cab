/*
 * A named reference to a file, with read/write Name and Filename strings.
 */
namespace BriveVik.Common.IO
{
    public interface IFileMoniker
    {
        string Name { get; set; }
        string Filename { get; set; }
    }
}
