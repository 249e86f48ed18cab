namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// interface/marker for classes that define a context in which a DistanceCalculation looks
  /// like a factory (i.e. the DistanceCalculation becomes stateful)
  /// (i.e. the context contains the methods to calculate a distance and distance calculations need a context to calculate a distance)
  /// </summary>
  public interface IDistanceCalculationBatchContext
    {
    /// <summary>
    /// Lets a calculation check which endpoint side this context caches before relying on it.
    /// </summary>
    CacheOptions GetCacheOptions();
    }
}
