using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Common.Web;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.ExternalResources
{
    /// <summary>
    /// This class can be used to download images (like logos) from urls and keep them in
    /// a runtime cache.
    /// This is needed to preload images from the network outside GDI+ loops (where GDI+
    /// images get created and allocated in memory for seconds in some cases)
    /// </summary>
    internal class ExternalImageManager
    {
        #region Singleton

        /// <summary>
        /// There is one shared instance, so the cancellation source and the drawing factory are
        /// process-wide.
        /// </summary>
        public static ExternalImageManager Instance { get; private set; }
            = new ExternalImageManager();

        #endregion

        public IDrawingFactory DrawingFactory { get; set; } = Factories.Instance;

        /// <summary>
        /// With rethrow set, a failure is reported, shown in a message box and thrown again, so the
        /// final return null is not reached in that case.
        /// </summary>
        private async Task<IImage> _DownloadImageAsync(string url)
        {
            CancellationToken ct = CancelTokenSource.Token;

            int start = Environment.TickCount;
            try
            {
                DownloadCacheArgs p = new DownloadCacheArgs() { CancellationToken = CancelTokenSource.Token };
                // ConfigureAwait(false) lets the code after the download run off the caller's
                // context.
                var cacheResult = await DownloadCache.Instance.DownloadAsync(url, p).ConfigureAwait(false);
                // A cache result that is not valid gives null instead of an exception.
                if (!cacheResult.IsValid)
                {
                    return null;
                }

                using (FileStream fs = File.OpenRead(cacheResult.Filename))
                {
                    // The stream is closed when this block ends, so CreateImage must not keep
                    // reading from it after it returns.
                    IImage img = DrawingFactory.CreateImage(fs);

                    return img;
                }
            }
            catch (Exception e)
            {
                e.TraceAndReportError();
                throw;

                return null;
            }
        }

        public Task<IImage> GetImageAsync(string url)
        {
            return _DownloadImageAsync(url);
        }

        private CancellationTokenSource CancelTokenSource { get; } = new CancellationTokenSource();
    }
}
