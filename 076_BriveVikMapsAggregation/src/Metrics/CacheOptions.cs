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
    CacheTo,
    /// <summary>
    /// The modes the optimisations ask for. A batch calculation that knows only the three modes
    /// above caches both sides for them.
    /// </summary>
    None,
    FiniteOnly,
    InfiniteAndWithDefaults,
    DfpsCache,
    MakeCached
  }
}
