using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Service interface to display a windows message dialog.
    /// </summary>
    public interface IMessageBox
    {
        DlgResult ShowMessageBox(ShowMessageBoxArgs e);
        /// <summary>
        /// Plays the beep that belongs to the given icon.
        /// </summary>
        void DoMessageBeep(MBIcon beepType);
    }
}
