/*
 * Handler signature for value-editing events, passing the sender and ValuesEditEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public delegate void ValuesEditEventHandler(object sender, ValuesEditEventArgs e);
}
