/*
 * Declares the handler signature for events that carry CommandExecuteEventArgs.
 */
namespace BriveVik.Common.CommandSupport.Controls
{
    public delegate void CommandExecuteEventHandler(object sender, CommandExecuteEventArgs e);
}
