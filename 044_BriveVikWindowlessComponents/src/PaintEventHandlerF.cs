/*
 * Delegate signature for handlers taking a sender and PaintEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void PaintEventHandlerF(object sender, PaintEventArgsF e);
}
