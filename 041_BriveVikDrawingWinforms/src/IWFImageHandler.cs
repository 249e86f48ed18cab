using Base = System.Drawing;
using BaseIO = System.IO;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Image loading for Windows Forms. CanHandleFile and CanHandleStream let a caller test a
    /// source before calling FromFile or FromStream, so a suitable handler can be chosen among
    /// several.
    /// </summary>
    public interface IWFImageHandler
    {
        /// <summary>
        /// Loads an image from a file.
        /// </summary>
        /// <param name="filename">Name of the file</param>
        /// <returns>The loaded image.</returns>
        Base.Image FromFile(string filename);
        /// <summary>
        /// Loads an image from a stream.
        /// </summary>
        /// <param name="stream">The Stream</param>
        /// <returns>The loaded image.</returns>
        Base.Image FromStream(BaseIO.Stream stream);
        /// <summary>
        /// Determines if a file specified by its filename can be loaded by this Image-Handler.
        /// </summary>
        /// <param name="filename">Name of the file</param>
        /// <returns>Whether this handler can handle the specified file.</returns>
        bool CanHandleFile(string filename);

        /// <summary>
        /// Determines if a Stream can be handled by this Image-Handler.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>Whether this handler can handle the specified stream.</returns>
        bool CanHandleStream(BaseIO.Stream stream);
    }
}
