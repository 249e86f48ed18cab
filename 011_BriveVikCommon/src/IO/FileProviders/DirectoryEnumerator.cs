using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BriveVik.Common.UIElements;

namespace BriveVik.Common.IO.FileProviders
{
    /// <summary>
    /// Timestamps are nullable, so consumers must handle values that are absent.
    /// </summary>
    public interface IFileInfoMetadata
    {
        DateTimeOffset? LastModified { get; }
        DateTimeOffset? Created { get; }
    }

    /// <summary>
    /// Kind of an enumerated entry. Other covers anything that is not a site, folder or file.
    /// </summary>
    public enum TypeFSItem
    {
        Site,
        Folder,
        File,
        Other,
        Drive,
        Link,
        /// <summary>
        /// A folder that stands for a package (e.g. a OneNote notebook): not browsed like a folder.
        /// </summary>
        PackagedFolder
    }

    /// <summary>
    /// One enumerated entry: name, path, group, optional metadata and kind.
    /// </summary>
    public interface IFileInfo
    {
        string Name { get; }
        string Path { get; }

        string Group { get; }

        IFileInfoMetadata Metadata { get; }

        TypeFSItem Type { get; }
    }

    public static class FileEnumeratorConst
    {
        /// <summary>
        /// Wildcard filter that passes every file.
        /// </summary>
        public const string PassesAllFilters = "*.*";
    }

    /// <summary>
    /// GetItems returns the items together with a pretty name for the path in a single tuple.
    /// </summary>
    public interface IFileEnumerator
    {
        /// <summary>
        /// Get Items that match args.Filters
        /// </summary>
        Task<(IEnumerable<IFileInfo> Items, string PrettyName)>
            GetItems(
                    FileEnumeratorArgs args,
                    string path);

        /// <summary>
        /// Check wether Path does exist or not
        /// </summary>
        Task<bool> Exists(
                    FileEnumeratorArgs args,
                    string path);

        /// <summary>
        /// Create a File enumerator specific instance of IFileInfo
        /// </summary>
        IFileInfo CreateFileInfo(
                    string path,
                    TypeFSItem type,
                    IFileInfoMetadata metadata = null,
                    string prettyName = null,
                    string group = null);

        /// <summary>
        /// Create a folder within specified folder
        /// </summary>
        Task CreateFolder(string folder, string name, IWindow toIWindow);

        /// <summary>
        /// Type name of this enumerator.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Reports whether this enumerator has folders.
        /// </summary>
        bool HasFolders { get; }

        /// <summary>
        /// Reports whether items should be sorted.
        /// </summary>
        bool Sort { get; }
    }
}
