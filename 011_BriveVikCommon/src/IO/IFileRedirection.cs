/*
 * FoundFileOrRedirected may rewrite the filename through its ref parameter, and ResetFileStatus
 * takes a filename.
 */
namespace BriveVik.Common.IO
{
    public interface IFileRedirection
    {
        bool FoundFileOrRedirected(ref string filename, string defaultExtension, string filter);
        void ResetFileStatus(string filename);
    }
}
