/*
 * Pairs a read-only transparency capability flag with a settable request to use transparency.
 */
namespace BriveVik.Export.ImageFormats
{
    public interface IUseTransparency
    {
        bool SupportsTransparency { get; }
        bool UseTransparency { get; set; }
    }

}
