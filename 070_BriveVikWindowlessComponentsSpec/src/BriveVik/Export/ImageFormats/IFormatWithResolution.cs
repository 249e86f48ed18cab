/*
 * Lets an image format expose a settable resolution as an integer Size.
 */
using BriveVik.Drawing;
namespace BriveVik.Export.ImageFormats
{
    public interface IFormatWithResolution
    {        
        Size Resolution { get; set; }
    }

}
