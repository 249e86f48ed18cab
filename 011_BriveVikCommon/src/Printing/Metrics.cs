namespace BriveVik.Common.Printing
{
  /// <summary>
  /// Maße.
  /// </summary>
  public class Metrics
  {
    /// <summary>
    /// Umrechnung zwischen Zoll und Zentimeter
    /// </summary>
    public const float HdthInchToCm = 0.0254F;
  }
}
