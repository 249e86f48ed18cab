/*
 * Delegates for file-changed and find-file events, each with its own args.
 */
namespace BriveVik.Common.IO
{
    public delegate void FileChangedEventHandler(object sender, FileChangedEventArgs e);
    public delegate void FindFileEventHandler(object sender, FindFileEventArgs e);
}
