/*
 * Delegate signature for handlers taking a sender and MouseEventArgsF.
 */
namespace BriveVik.WindowlessComponents
{
		public delegate void MouseEventHandlerF(object sender, MouseEventArgsF e);
}
