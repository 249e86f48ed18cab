/*
 * Result of DownloadCache.DownloadAsync. IsValid is true only when Filename is non-empty, which is
 * never the case for not-found or cache-only misses.
 */
using System.Diagnostics;

namespace BriveVik.Common.Web
{
    [DebuggerDisplay("IsValid: {IsValid}, Filename: {Filename}, Url: {Url}")]
    public struct DownloadCacheResult
    {
        public string? Url { get; set; }
        public string? Filename { get; set; }

        public bool IsValid => !string.IsNullOrEmpty(Filename);

        public bool NotModified { get; set; }
        public bool NotFound { get; set; }
        public bool Pending { get; set; }
    }
}
