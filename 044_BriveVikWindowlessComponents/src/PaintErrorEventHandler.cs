/*
 * Delegate signature for handlers taking a sender and PaintErrorEventArgs.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void PaintErrorEventHandler(object sender, PaintErrorEventArgs e);
}
