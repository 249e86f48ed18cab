namespace BriveVik.Maps.Aggregation.Metrics
{
  [System.Flags]
  public enum DistanceCalculationContextHints
  {
    /// <summary>
    /// Zero is the value an unset Hints field gets.
    /// </summary>
    Default = 0,
    TypeConverterValues = 1,
    /// <summary>
    /// Die Berechnung wird nur für eine Vorschau gebraucht.
    /// </summary>
    AsPreview = 2
  }
}
