/*
 * Marks vector image formats and reports whether they can leave the background empty.
 */
namespace BriveVik.Export.ImageFormats
{

    public interface IVectorImageFormat
        {
            bool SupportsEmptyBackground { get; }
        }
}
