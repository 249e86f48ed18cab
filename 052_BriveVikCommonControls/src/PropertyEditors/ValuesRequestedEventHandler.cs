/*
 * Handler signature for value requests, passing the sender and ValuesRequestedEventArgs.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public delegate void ValuesRequestedEventHandler(object sender, ValuesRequestedEventArgs e);
}
