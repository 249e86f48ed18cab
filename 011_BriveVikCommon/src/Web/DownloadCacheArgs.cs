using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace BriveVik.Common.Web
{
    public class DownloadCacheArgs
    {
        private HttpClient? _Client;

        /// <summary>
        /// The client is created on first use and reused for the life of these args, both for
        /// vary-header naming and for the request.
        /// </summary>
        public Func<HttpClient>? ClientFactory { get; set; }
        public HttpClient GetClient()
        {
            _Client ??= ClientFactory is { } ? ClientFactory() : RequestHelper.CreateDefaultHttpClient();
            return _Client;
        }

        public CancellationToken CancellationToken { get; set; }
        public TimeSpan? MustRevalidateAfter { get; set; }
        public TimeSpan? MustReloadAfter { get; set; }
        public bool ThrowOnErrorWithExistingCacheFile { get; set; }
        public string? DefaultFileExtension { get; set; }
        public bool VaryLocale { get; set; }
        public string? VaryTag { get; set; }
        public bool CheckCacheOnly { get; set; }
        public TimeSpan? MaxWaitForNewResult { get; set; }

        /// <summary>
        /// existedPreviously tells whether a cached file was present before this download.
        /// </summary>
        public delegate void DownloadFinishedHandler(DownloadCacheArgs args, System.IO.FileInfo fileInfo, HttpResponseMessage responseMessage, bool existedPreviously);
        public DownloadFinishedHandler? DownloadComplete { get; set; }
        public DownloadFinishedHandler? DownloadNotModified { get; set; }
        public DownloadFinishedHandler? DownloadFailed { get; set; }

        // Prefered over exceptions when performance matters
        /// <summary>
        /// If a download is cancelled file.Length will remain 0
        /// </summary>
        public bool CancelSavingOnCancellation { get; set; } = true;
        /// <summary>
        /// true: Download will write an empty file on 404 responses
        /// </summary>
        public bool WriteEmptyCacheFileOn404 { get; set; } = true;
        /// <summary>
        /// true: Download will throw on 404 responses
        /// </summary>
        public bool ThrowOn404 { get; set; } = true;

        // Improve Caching
        /// <summary>
        /// true: Use URL query to ensure different pages are cached separately
        /// </summary>
        public bool VaryQuery { get; set; } = true;
        /// <summary>
        /// Request Headers which are used to name different cache files
        /// </summary>
        public List<string> VaryHeaders { get; } = new();
    }
}
