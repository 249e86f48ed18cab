/*
 * Delegate signature for handlers taking a sender and InvalidateEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void InvalidateEventHandlerF(object sender, InvalidateEventArgsF e);

}
