using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// provides images for icons
    /// </summary>
    public interface IIconProvider
    {
        /// <summary>
        /// gibt Icon für command zurück
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        IImage GetIcon(IconProviderArgs args);
    };
}
