/*
 * Delegate signature for handlers taking a sender and PaintArgs.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void PaintHandler(object sender, PaintArgs e);
}
