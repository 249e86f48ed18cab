using System.Collections.Generic;
using System.Threading.Tasks;
using BriveVik.Cloud.Providers.Graph;
using BriveVik.Common.IO;
using Microsoft.Graph;

namespace BriveVik.Cloud.Providers
{
    /// <summary>
    /// The cloud sources the file dialogs browse: OneDrive, added once to the enumerators of the
    /// FileManager (the recent-files pane builds its entries through the first of them).
    /// </summary>
    public static class CloudFileEnumerators
    {
        private static bool s_Registered;

        public static void Register()
        {
            if (s_Registered)
                return;
            s_Registered = true;
            var source = new FileSource(GraphServiceCreator.Instance);
            FileManager.Instance.FileEnumerators.Add(new EnumerateFiles(source, "OneDrive", OneDriveRootsAsync, CreateFolderAsync, FileSource.ItemFromUrl));
        }

        /// <summary>
        /// The user's drive as the only site; its root is listed first.
        /// </summary>
        private static async Task<IEnumerable<GraphSite>> OneDriveRootsAsync(GraphServiceClient client)
        {
            DriveItem root = await client.Me.Drive.Root.Request(FileSource.IncludeWebDav).GetAsync();
            return new[] { GraphSite.FromDrive(new DriveRootAndBuilder(root.WebDavUrl, client.Me.Drive.Root)) };
        }

        private static Task CreateFolderAsync(string parentFolder, string name, GraphServiceClient client)
        {
            return FileSource.ItemFromUrl(client, parentFolder).Children.Request().AddAsync(new DriveItem { Name = name, Folder = new Folder() });
        }
    }
}
