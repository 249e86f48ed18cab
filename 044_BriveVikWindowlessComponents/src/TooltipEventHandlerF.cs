/*
 * Delegate signature for handlers taking a sender and TooltipEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void TooltipEventHandlerF(object sender, TooltipEventArgsF e);
}
