/*
 * Lists the folders and files of a Microsoft Graph-backed file source for a file browser, and
 * answers whether a path exists there. A GraphServiceClient is obtained from the FileSource for
 * each call. The path then passes through up to three levels: sites from the roots delegate, then
 * a site's drives, then drive items reached through the shared-link delegate. Delegates passed to
 * the constructor supply how roots are found, how folders are created and how a path becomes a
 * drive item request. This lets one enumerator class serve more than one Graph source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.IO.FileProviders.Exceptions;
using BriveVik.Common.UIElements;
using Microsoft.Graph;

namespace BriveVik.Cloud.Providers.Graph
{
    /// <summary>
    /// Pairs a drive root with its Graph request builder and an optional display name; Deconstruct
    /// yields only the root and the builder, so PrettyName is lost when the struct is
    /// deconstructed.
    /// </summary>
    internal readonly struct DriveRootAndBuilder
    {
        public DriveRootAndBuilder(string root, IDriveItemRequestBuilder builder, string prettyName = null)
        {
            Root = root;
            Builder = builder;
            PrettyName = prettyName;
        }

        public string Root { get; }
        public string PrettyName { get; }

        public IDriveItemRequestBuilder Builder { get; }

        public void Deconstruct(out string key, out IDriveItemRequestBuilder value)
        {
            key = Root;
            value = Builder;
        }
    }

    public class EnumerateFiles : IFileEnumerator
    {
        private readonly FileSource _fileSource;

        private readonly Func<GraphServiceClient, Task<IEnumerable<GraphSite>>> _getRoots;
        private readonly Func<string, string, GraphServiceClient, Task> _createFolder;
        private readonly Func<GraphServiceClient, string, IDriveItemRequestBuilder> _sharedLinkToDriveItem;

        internal EnumerateFiles(FileSource fileSource, string typeName,
            Func<GraphServiceClient, Task<IEnumerable<GraphSite>>> getRoots,
            Func<string, string, GraphServiceClient, Task> createFolder,
            Func<GraphServiceClient, string, IDriveItemRequestBuilder> sharedLinkToDriveItem)

        {
            _fileSource = fileSource;

            _getRoots = getRoots;
            _createFolder = createFolder;
            _sharedLinkToDriveItem = sharedLinkToDriveItem;

            TypeName = typeName;
        }

        /// <summary>
        /// Passes checkExists as false, so the result lists the children of the path rather than
        /// the item itself; the second value returned is the path used, not a display name.
        /// </summary>
        public Task<(IEnumerable<IFileInfo> Items, string PrettyName)> GetItems(FileEnumeratorArgs args, string path)
        {
            return GetItems(args, path, false);
        }

        /// <summary>
        /// The second value returned is the path actually listed, which may be replaced by the
        /// OneDrive default drive root, or null when the item or its children could not be read.
        /// </summary>
        public async Task<(IEnumerable<IFileInfo> items, string pathKey)> GetItems(FileEnumeratorArgs args, string path,
            bool checkExists)
        {
            try
            {
                var client = await _fileSource.GraphServiceClient(args.ParentWindow);

                var roots = (await GetRootsAsync(client)).ToList();

                if (string.IsNullOrEmpty(path))
                {
                    // OneDrive has no site level, so the root of the first drive of the first root
                    // becomes the path and control falls through to list it; First throws if
                    // either sequence is empty.
                    if (TypeName == "OneDrive")
                    {
                        var firstRoot = roots.First();

                        var drives = await firstRoot.DrivesFunc(client);
                        path = drives.First().Root;
                    }
                    else
                    {
                        // Other source types show each site as a Site entry, and the path in the
                        // result stays null or empty.
                        return (
                            roots.Select(site =>
                                (IFileInfo)new FileSystemItem(site.Url, TypeFSItem.Site, Metadata.Empty,
                                    prettyName: site.PrettyName)),
                            path
                        );
                    }
                }

                // A path equal to a site URL whose site has a pretty name lists that site's drives
                // as folders instead of drive contents.
                var root = roots.SingleOrDefault(root => root.Url == path);
                if (root.PrettyName != null)
                {
                    var drives = await root.DrivesFunc(client);
                    return (
                        drives.Select(drive =>
                            (IFileInfo)new FileSystemItem(
                                drive.Root,
                                TypeFSItem.Folder, Metadata.Empty,
                                drive.PrettyName)),
                        path
                    );
                }

                var driveItem = _sharedLinkToDriveItem(client, path);

                // In existence mode the item itself is requested, not its children, so a hit
                // yields a one-item list built from its WebDAV URL.
                if (checkExists)
                {
                    var itemResult = await driveItem.Request(FileSource.IncludeWebDav)
                        .GetAsync();
                    if (itemResult == null)
                    {
                        return (new List<IFileInfo>(), null);
                    }

                    return (new List<IFileInfo>()
                    {
                        new FileSystemItem(itemResult.WebDavUrl, itemResult.ToType(), itemResult.ToMeta())
                    }, path);
                }

                var result = await driveItem.Children.Request(FileSource.IncludeWebDav)
                    .GetAsync();

                if (result == null)
                {
                    return (new List<IFileInfo>(), null);
                }

                var filter = args.Filter;

                // Packaged folders, including items that ToType cannot classify, are dropped and
                // folders always pass; files pass with no filter, with a "*.*" entry, or when
                // their extension matches.
                var r = (result.Select(item =>
                        (IFileInfo)new FileSystemItem(item.WebDavUrl, item.ToType(), item.ToMeta()))
                    .Where(item => item.Type != TypeFSItem.PackagedFolder)
                    .Where(item => item.Type != TypeFSItem.File ||
                                   filter == null ||
                                   filter.Contains("*.*") ||
                                   item.Path.FilePassesFilter(filter))
                    .ToList());

                return (r, path);
            }
            catch (ServiceException ex)
                when (ex.StatusCode == HttpStatusCode.Forbidden || ex.StatusCode == HttpStatusCode.Unauthorized ||
                      (checkExists && ex.StatusCode == HttpStatusCode.NotFound))
            {
                // Only access errors, and NotFound in existence mode, reach here: existence checks
                // turn them into an empty result, other calls rethrow them as
                // FileProviderException with the status code, and all other exceptions propagate
                // unchanged.
                if (checkExists)
                {
                    return (new List<IFileInfo>(), null);
                }

                throw new FileProviderException(ex.Message, ex.StatusCode, ex);
            }
        }

        public async Task<bool> Exists(FileEnumeratorArgs args, string path)
        {
            // Paths that FileSource.CanOpen rejects count as missing without creating a client or
            // calling the service.
            if (!FileSource.CanOpen(path))
                return false;

            var (items, _) = await GetItems(args, path, true);

            // True only when the existence probe returned at least one non-null item; an empty
            // result from a handled error gives false.
            return items?.Any(item => item != null) ?? false;
        }

        public IFileInfo CreateFileInfo(string path, TypeFSItem type,
            IFileInfoMetadata metadata, string prettyName, string group)
        {
            return new FileSystemItem(path, type, metadata, prettyName, group);
        }

        public async Task CreateFolder(string folder, string name, IWindow parentWindow)
        {
            var client = await _fileSource.GraphServiceClient(parentWindow);

            await _createFolder(folder, name, client);
        }

        public string TypeName { get; }

        public bool HasFolders => true;
        public bool Sort => true;

        private Task<IEnumerable<GraphSite>> GetRootsAsync(GraphServiceClient client)
        {
            return _getRoots(client);
        }
    }
}
