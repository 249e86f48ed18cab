namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;

/// <summary>
/// Nutzungsart einer MapApi-Ebene, aus dem Wert "Usage" der Collection bzw. des Connection-Strings
/// (Groß-/Kleinschreibung egal). Unspecified ist der Nullwert und gilt, wenn nichts passt.
/// </summary>
internal enum LayerUsage
{
    Unspecified = 0,
    Operative,
    Topography,
    Labels,
    Borders,
}
