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
  }//public enum DistanceCalculationProviderAvailabilities
}
