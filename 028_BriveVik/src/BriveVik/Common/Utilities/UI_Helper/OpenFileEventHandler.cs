/*
 * Declares the handler signature for events that carry an OpenFileEventArgs.
 */
namespace BriveVik.Common.Utilities.UI_Helper
{
	public delegate void OpenFileEventHandler(object sender, OpenFileEventArgs e);
}
