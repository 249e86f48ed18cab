using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Service interface to display a windows file chooser dialog.
    /// </summary>
    public interface IFileChooser
    {
        /// <summary>
        /// Shows a file chooser and returns the dialog result.
        /// </summary>
        DlgResult ShowFileChooser (FileChooserArgs aergs);
    }
}
