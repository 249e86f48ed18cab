/*
 * Exposes one shared DownloadCache, kept on disk under the user's local application data folder
 * and built with a five-minute TimeSpan and a null third argument.
 */
using BriveVik.Common.Web;
using System;


namespace BriveVik.Maps.Providers.Cache
{
    /// <summary>
    /// On-Disk cache for project
    /// </summary>
    public sealed class MapsCache
    {
        public MapsCache() { }

        // Singleton
        public static readonly DownloadCache Instance = new(
            Environment.ExpandEnvironmentVariables("%LOCALAPPDATA%\\Lutum+Tappert\\MapCache"),
            TimeSpan.FromMinutes(5),
            null);
    }
}
