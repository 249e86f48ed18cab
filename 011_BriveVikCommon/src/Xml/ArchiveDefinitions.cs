/*
 * The writer hands out streams by filename and folder type and maps filenames to rel IDs. The
 * reader opens streams by rel ID. Both expose IsArchive and handle DocProperties.
 */
using System.IO;
using System.IO.Compression;

namespace BriveVik.Common.Xml
{
    public interface IArchiveWriter
    {
        Stream GetStream (string filename, FolderType folderType);
        bool StreamExists (string filename);
        string GetRelID (string filename);

        bool IsArchive { get; }

        void WriteDocProperties (DocProperties props);
    }

    public interface IArchiveReader
    {
        Stream GetStream (string relID);

        bool IsArchive { get; }

        DocProperties ReadDocProperties ();
    }
}
