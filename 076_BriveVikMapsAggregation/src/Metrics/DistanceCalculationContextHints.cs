namespace BriveVik.Maps.Aggregation.Metrics
{
  public enum DistanceCalculationContextHints
  {
    /// <summary>
    /// Zero is the value an unset Hints field gets.
    /// </summary>
    Default = 0,
    TypeConverterValues = 1
  }
}
