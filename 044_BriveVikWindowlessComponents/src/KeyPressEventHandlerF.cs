/*
 * Delegate signature for handlers taking a sender and KeyPressEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void KeyPressEventHandlerF(object sender, KeyPressEventArgsF e);

}
