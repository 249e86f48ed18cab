/*
 * Delegate signature for handlers that receive GeneralCommandEventArgs.
 */
namespace BriveVik.Common.CommandSupport
{
	public delegate void GeneralCommandEventHandler(object sender, GeneralCommandEventArgs e);
}
