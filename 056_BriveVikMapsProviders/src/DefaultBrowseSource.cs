/*
 * Browses for map data across every installed provider at once. BrowseAsync checks its arguments
 * and awaits BrowseResultsThread, which may first wait and then starts one task per provider. Each
 * task creates its own browse context and asks the provider's format for a map browser. That
 * browser then browses each requested folder, or browses once with no folder when the format is
 * not file based. An error in one provider is traced and reported without stopping the others.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;

namespace BriveVik.Maps.Providers
{
    public class DefaultBrowseSource : IBrowseSource
    {
        public DefaultBrowseSource()
        {
        }

        public async Task BrowseAsync(BrowseArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.ServiceProvider == null)
            {
                throw new ArgumentNullException("ServiceProvider");
            }

			await BrowseResultsThread(e);
        }

        private async Task BrowseResultsThread(BrowseArgs obj)
        {

            try
            {
                var args = (BrowseArgs)obj;

                // pre-wait so that all providers can register their stuff
                if (args.InitialWait > TimeSpan.Zero)
                {
                    // The delay takes no cancellation token, so a cancelled browse still waits out
                    // the full InitialWait.
                    await Task.Delay(args.InitialWait);
                }

                //  browse for map files within all registered providers
                var l = new List<Task>();
                foreach (var mapProvider in PhysicalMapFactory.GetInstalledProviders())
                {
					// Providers run concurrently on the thread pool, which is why every task
					// creates and disposes its own context.
					var browseTask = Task.Run(async () =>
					{
						//  create new browseContext per provider (!)
						using (var browseContext = args.CreateBrowseContext())
						{
							browseContext.BeginUpdates();
							try
							{

								if (mapProvider.GeoDataFormat == null || !mapProvider.IsValid())
								{
									TraceHelper.Assert(false);
									return;
								}
								var notBrowsable = mapProvider.GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.NotBrowsable);
								var pm = mapProvider.GeoDataFormat.CreateMapBrowser(new MapBrowserCreationArgs(args.ServiceProvider));
								// A null browser is acceptable only for formats flagged
								// NotBrowsable. The assertions here and below check that the flag
								// and the factory agree.
								if (pm == null)
								{
									TraceHelper.Assert(notBrowsable);
									return;
								}
								TraceHelper.Assert(!notBrowsable);
								try
								{
									var fileBased = mapProvider.GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.FileBased);
									if (fileBased)
									{
										foreach (string folder in args.Folders)
										{
											await _ThreadCollectResultsAsnyc(args, browseContext, pm, folder, args.IsDefaultFolder);
										}
									}
									else
									{
										await _ThreadCollectResultsAsnyc(args, browseContext, pm, null, args.IsDefaultFolder);
									}
								}
								finally
								{
									// Runs even when browsing throws, so the browser's
									// thread-local resources are released on every path.
									pm.ReleaseThreadLocalResources();
								}
							}
							catch (OperationCanceledException)
							{
							}
							catch (Exception ex)
							{
								TraceHelper.TraceAndReportError(ex, true, true);
							}
							finally
							{
								//  make sure to release all opened links due to pm.Browse
								browseContext.EndUpdates();
							}
						}
					});
                    l.Add(browseTask);
                }

                // Exceptions inside each task's try block, including cancellation, are already
                // caught there. WhenAll mainly surfaces failures from creating or disposing a
                // browse context.
                await Task.WhenAll(l);
            }
            catch (OperationCanceledException)
            {
                // thread aborted (Task.Abort) => no logging!
            }
        }

        private async Task _ThreadCollectResultsAsnyc(BrowseArgs args, IBrowseContext browseContext, IPhysicalMapBrowser pm, string folderName, bool isDefaultFolder)
        {
            //  only catch, what is not handled by provider
            try
            {
                // Cancellation is checked only before the browser starts. Any further checks are
                // up to the browser, which receives the context.
                if (browseContext.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                if (pm == null)
                {
                    return;
                }

                await pm.BrowseAsync(folderName, browseContext);
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                // The filter lets OperationCanceledException pass up to the caller. Any other
                // error is reported here, so the remaining folders are still browsed.
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }
    }
}
