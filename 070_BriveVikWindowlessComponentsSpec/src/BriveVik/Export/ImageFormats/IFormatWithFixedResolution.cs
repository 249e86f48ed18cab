using BriveVik.Drawing;
namespace BriveVik.Export.ImageFormats
{
    /// <summary>
    /// For formats whose output size cannot be changed.
    /// </summary>
    public interface IFormatWithFixedResolution
    {
        // R/O property for formats which cannot modify their resolution
        SizeF FixedResolution  { get; }
    }

}
