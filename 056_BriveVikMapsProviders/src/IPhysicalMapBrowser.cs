/*
 * A disposable browser with one asynchronous method that browses a path using an IBrowseContext.
 */
using System;
using System.Threading.Tasks;

namespace BriveVik.Maps.Providers
{
    public interface IPhysicalMapBrowser: IDisposable
    {
        #region Interface IPhysicalMapBrowser

        Task BrowseAsync(string path, IBrowseContext browseContext);

        #endregion
    }
}
