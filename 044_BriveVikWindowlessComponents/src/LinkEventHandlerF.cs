/*
 * Delegate signature for handlers taking a sender and LinkEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void LinkEventHandlerF(object sender, LinkEventArgsF e);

}
