/*
 * Handler signature for update-handler events, passing the sender and UpdateHandlerEventArgs.
 */
namespace BriveVik.Common.Controls.Toolstrips {
	public delegate void UpdateHandlerEventHandler(object sender, UpdateHandlerEventArgs e);
}
