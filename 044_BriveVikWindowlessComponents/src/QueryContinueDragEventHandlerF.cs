/*
 * Delegate signature for handlers taking a sender and QueryContinueDragEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void QueryContinueDragEventHandlerF(object sender, QueryContinueDragEventArgsF e);
}
