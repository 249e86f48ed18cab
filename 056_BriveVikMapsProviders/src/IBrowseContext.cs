using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// What a browser (<see cref="IPhysicalMapBrowser.BrowseAsync"/>) reports its results to.
    /// </summary>
    public interface IBrowseContext : IDisposable
    {
        BrowseResultHandler BrowseResultHandler { get; set; }

        CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Whether the folder browsed is one of the default map folders.
        /// </summary>
        bool IsDefaultFolder { get; set; }

        /// <summary>
        /// Whether cached browse results are to be dropped.
        /// </summary>
        bool ClearCache { get; set; }

        void BeginUpdates();

        void EndUpdates();
    }

    /// <summary>
    /// Runs a browse over the map providers (<see cref="DefaultBrowseSource"/>).
    /// </summary>
    public interface IBrowseSource
    {
        Task BrowseAsync(BrowseArgs e);
    }

    /// <summary>
    /// Browse context that keeps the browse results of the file based providers in a database
    /// (cache of the map browser).
    /// </summary>
    public interface IBrowseContextResultStore
    {
        IDbConnection BrowseResultStore { get; }
    }
}
