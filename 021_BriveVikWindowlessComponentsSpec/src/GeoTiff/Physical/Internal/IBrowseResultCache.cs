using System;
using BriveVik.OGRWrapper.GeoTiff;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Internal
{
    /// <summary>
    /// Cache of the GeoTIFF file details (bounds, projection, description), keyed by file path.
    /// </summary>
    public interface IBrowseResultCache : IDisposable
    {
        /// <summary>The stored details of the file, or null when none are stored.</summary>
        GeoTiffInfos GetInfos(string path);

        void StoreInfos(string path, GeoTiffInfos gti);
    }
}
