/*
 * Scans a single directory for WMTS configuration files. For each file it opens a physical map in
 * info mode, builds browse results for the map and its layers, and passes them to the browse
 * context's handler. ServiceProvider must be assigned before BrowseAsync is called. The work runs
 * synchronously and the returned task is already complete.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Browsing;
using System;
using System.Threading.Tasks;

namespace BriveVik.Maps.Providers.OgcApi.PhysicalMap.Browsing
{
    internal class WmtsConfigFileBrowser : IPhysicalMapBrowser, IServiceProviderSite
    {
        public WmtsConfigFileBrowser()
        {
        }

        #region [IDisposable Members]

        public void Dispose()
        {
        }
        #endregion

        #region [IStandardBrowser Members]
        /// <summary>
        /// Throws InvalidOperationException when ServiceProvider is unset, because each map is
        /// created through that provider.
        /// </summary>
        public Task BrowseAsync(string path, IBrowseContext browseContext)
        {
            if (ServiceProvider == null)
                throw new InvalidOperationException("ServiceProvider is not set.");

            return _BrowseAsync(path, ServiceProvider, browseContext);
        }

        #endregion

        #region [Private Methods]
        /// <summary>
        /// Builds a search pattern such as "*" + the format's default extension for
        /// Directory.GetFiles.
        /// </summary>
        private static string BrowseFileFilter
        {
            get { return "*" + WmtsConfigFileGeoFormat.Instance.DefaultFileExtension; }
        }

        /// <summary>
        /// Lists only the top level of path. Inside the loop, a null from the factory ends the
        /// whole scan, not just the current file.
        /// </summary>
        private static Task _BrowseAsync(string path, IServiceProvider serviceProvider, IBrowseContext browseContext)
        {
            var filenames = System.IO.Directory.GetFiles(path, BrowseFileFilter);
            var sourceFilenames = new System.Collections.Generic.List<string>(filenames);

            foreach (string filename in sourceFilenames)
            {
                WmtsConfigFilePhysicalMap pm = null;
                try
                {
                    pm = WmtsConfigFilePhysicalMap.CreateNewInstance(serviceProvider);
                    if (pm == null)
                        return Task.CompletedTask;
                    pm.SetBrowseFileName(filename);
                    var connectionStrinBuilder = new ConnectionStringBuilder(WmtsConfigFileGeoFormat.Instance.Name, filename);
                    var csNormal = connectionStrinBuilder.GetConnectionString();
                    // Switches the builder to info mode, so the open below uses the info-mode
                    // connection string.
                    connectionStrinBuilder.SetInfoMode();
                    var csInfo = connectionStrinBuilder.GetConnectionString();
                    try
                    {
                        // If a single file fails to open, the error is traced and the file
                        // skipped. The finally block still disposes the map.
                        pm.Open(csInfo, browseContext.CancellationToken);
                    }
                    catch (Exception excp)
                    {
                        TraceHelper.TraceError(excp);
                        continue;
                    }
                    BrowseResult brMap = pm.GetBrowseResult();

                    // In demo mode, maps whose browse result needs a license are left out of the
                    // results.
                    if (WmtsConfigFilePhysicalMap.IsDemoVersion && brMap.licenseRequired)
                        continue;

                    var physicalLayers = new System.Collections.Generic.List<BrowseResult>();
                    foreach (WmtsConfigFilePhysicalLayer layer in pm.PhysicalLayers)
                    {
                        var brLayer = layer.GetBrowseResult();
                        physicalLayers.Add(brLayer);
                    }
                    // Reports the map result and a result for each of its filtered layers. The
                    // first handler argument is always null here.
                    browseContext.BrowseResultHandler?.Invoke(null, brMap, physicalLayers);
                }
                catch (Exception excp)
                {
                    // Any other failure for a file is traced and reported, and scanning goes on
                    // with the next file.
                    TraceHelper.TraceAndReportError(excp);
                }
                finally
                {
                    pm?.Dispose();
                }
            }
            return Task.CompletedTask;
        }
        #endregion

        #region [IServiceProviderSite Interface]
        public IServiceProvider ServiceProvider { get; set; }
        #endregion
    }
}
