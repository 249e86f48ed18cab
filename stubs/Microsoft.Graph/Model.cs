// Stand-in for Microsoft.Graph (SDK v4): the drive item model and its facets, only the members called.
using System;

namespace Microsoft.Graph
{
    public class DriveItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ETag { get; set; }
        public string WebUrl { get; set; }
        public string WebDavUrl { get; set; }
        public long? Size { get; set; }
        public File File { get; set; }
        public Folder Folder { get; set; }
        public Package Package { get; set; }
        public FileSystemInfo FileSystemInfo { get; set; }
    }

    public class File
    {
        public string MimeType { get; set; }
    }

    public class Folder
    {
        public int? ChildCount { get; set; }
    }

    /// <summary>
    /// Set on items that are packages (a folder shown as one file, e.g. a OneNote notebook).
    /// The local drive of this stand-in has none.
    /// </summary>
    public class Package
    {
        public string Type { get; set; }
    }

    public class FileSystemInfo
    {
        public DateTimeOffset? CreatedDateTime { get; set; }
        public DateTimeOffset? LastAccessedDateTime { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
    }

    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "Code: " + Code + Environment.NewLine + "Message: " + Message;
        }
    }
}
