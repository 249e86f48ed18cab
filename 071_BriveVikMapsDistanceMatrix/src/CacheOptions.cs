namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>
    /// Cache settings
    /// </summary>
    public enum CacheOptions
    {
        /// <summary>
        /// Try to cache all From and To coordinates
        /// </summary>
        CacheBoth,
        /// <summary>
        /// Try to cache only From coordinates
        /// </summary>
        CacheFrom,
        /// <summary>
        /// Try to cache only To coordinates
        /// </summary>
        CacheTo,
    }
}
