/*
 * Delegate for progress events, carrying the sender and a ProgressEventArgs.
 */
namespace BriveVik.Common.Interfaces
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
}
