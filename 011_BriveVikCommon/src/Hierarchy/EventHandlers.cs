/*
 * Delegate for BeginUpdate events, carrying the sender and a BeginUpdateEventArgs.
 */
namespace BriveVik.Common.Hierarchy
{
    public delegate void BeginUpdateEventHandler(object sender, BeginUpdateEventArgs e);
}
