namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// Describes the cacheing modes for the batch distance methods of IDistanceCalculations
  /// </summary>
  public enum CacheOptions
  {
    /// <summary>
    /// Choose CacheFrom or CacheTo when only one side repeats across calls.
    /// </summary>
    CacheBoth,
    CacheFrom,
    CacheTo
  }
}
