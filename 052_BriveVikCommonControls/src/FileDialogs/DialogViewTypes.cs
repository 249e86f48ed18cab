using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs
{
    /// <summary>
    /// The way the file content listing should be displayed.
    /// </summary>
    public enum DialogViewTypes
    {
        /// <summary>
        /// Default leaves the view as the dialog chooses; the other values are passed to the native
        /// dialog as they stand.
        /// </summary>
        Default = 0,

        Icons = 28713,

        List = 28715,

        /// <summary>
        /// In this mode the Organize combobox will not appear. 
        /// </summary>
        /// <remarks>
        /// Changing the value of this flag after the dialog has been displayed will have no effect.
        /// </remarks>
        Details = 28716,

        Thumbnails = 28717,

        Tiles = 28718,

        /// <summary>
        /// The program's own picture view (no system dialog view command).
        /// </summary>
        Lightbox = -1
    }
}
