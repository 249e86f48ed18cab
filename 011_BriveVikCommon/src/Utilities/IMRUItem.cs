/*
 * A recent-file entry with a filename and pin flag, plus filename, directory and normalized
 * getters.
 */
namespace BriveVik.Common.Utilities
{
    public interface IMRUItem
    {
        string Filename { get; set; }
        bool Pinned { get; set; }

        string GetFilename();
        string GetDirectoryName();
        string GetNormalized();
    }
}
