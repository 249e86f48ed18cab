/*
 * Handler signature for item mouse events, passing the sender and ItemMouseEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors {
	public delegate void ItemMouseEventHandler(object sender, ItemMouseEventArgs e);
}
