namespace BriveVik.GDI.Interop
{
  /// <summary>
  /// Abschnitt einer Rasterausgabe, der direkt (ohne Zwischenbitmap) gezeichnet wird; die
  /// Ereignisargumente der Rasterausgabe führen ihn mit, geben ihn aber nicht frei.
  /// </summary>
  public class QuickDrawSection
  {
  }
}
