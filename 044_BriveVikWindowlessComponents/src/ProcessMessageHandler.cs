/*
 * Handler receiving a MessageTypes value, the sending IWindowlessHost and
 * WindowlessComponentEventArgs.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void ProcessMessageHandler(MessageTypes t, IWindowlessHost sender, WindowlessComponentEventArgs e);
}
