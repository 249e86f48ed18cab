/*
 * Delegate for handlers of open-file events, receiving the sender and OpenFileEventArgs.
 */
namespace BriveVik.Common.Utilities.UI_Helper {
    public delegate void OpenFileEventHandler(
        object sender, OpenFileEventArgs e);
}
