namespace BriveVik.Maps.Aggregation.Metrics
{
  /// <summary>
  /// flags that can be raised by <see cref="DistanceCalculationProvider.GetAvailability"/> to describe availablility restictions of that distance calculation provider.
  /// </summary>
  public enum DistanceCalculationProviderAvailabilities
  {
    /// <summary>
    /// Available is zero, so an unset value reads as available.
    /// </summary>
    Available,

    Unavailable,

    /// <summary>
    /// The provider cannot be used yet: its context (root layer, distance matrix file, licence for previews) is not available.
    /// </summary>
    NotYetInitialized,
  }//public enum DistanceCalculationProviderAvailabilities
}
