/*
 * Handler signature for gesture notifications, passing the sender and GestureNotifyEventArgs.
 */
namespace BriveVik.Common.Controls.Touch {
	public delegate void GestureNotifyHandler(object sender, GestureNotifyEventArgs e);
}
