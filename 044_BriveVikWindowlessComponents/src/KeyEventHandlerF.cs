/*
 * Delegate signature for handlers taking a sender and KeyEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void KeyEventHandlerF(object sender, KeyEventArgsF e);

}
