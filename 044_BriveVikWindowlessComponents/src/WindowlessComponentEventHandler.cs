/*
 * Delegate signature for handlers taking a sender and WindowlessComponentEventArgs.
 */
namespace BriveVik.WindowlessComponents
{
		public delegate void WindowlessComponentEventHandler(object sender, WindowlessComponentEventArgs e);
}
