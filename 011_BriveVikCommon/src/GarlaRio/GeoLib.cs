namespace BriveVik.Common.GarlaRio
{
  /// <summary>
  /// Kann statisch verwendet werden, um Defaulteinstellungen zu setzen
  /// </summary>
  public static class GeoLib
  {
    /// <summary>
    /// Defaults are set once on first access of the class; later assignments are process wide.
    /// </summary>
    static GeoLib()
    {
      AdaptColors = false;
      WriteDifferential = true;
    }

    /// <summary>
    /// Zugriff auf die Anpassung der Farben. Dies ist auf Grafiken beschränkt und ungleich dem Update der Farben für Liniensymbole.
    /// </summary>
    public static bool AdaptColors { get; set; }

    public static bool WriteDifferential { get; set; }
  }
}
