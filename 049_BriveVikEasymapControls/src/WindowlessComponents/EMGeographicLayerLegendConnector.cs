using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Layers;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

/// <summary>
/// Layer connector for the legend that leaves out analysis layers.
/// </summary>
public class EMGeographicLayerLegendConnector : GeographicLayerLegendConnector
{
  protected override bool UseLayer(WindowlessContainer gl)
  {
    // Für DistanzAnalysen halte ich bei Legende nichts…
    // Ganz allgemein bringen verschachtelte Ebenen auch nichts, da ja die Inhalte enthalten sind und
    // Öberflächenfüllungen (z.B. Gebietsbeschriftung sich nicht überschneiden sollten und die Reihenfolge einhalten sollen.
    // Außerdem wird an derartigen Ebenen das GeographicArea-Property nicht gesetzt
    if (gl is IAnalysisLayer) { return false; }
    return base.UseLayer(gl);
  }
}
