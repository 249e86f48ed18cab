using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Componente, die die Verteilung der Klassen innerhalb 
    /// der Analyse anzeigt.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedSymbolanalyseHistogramm: MapBasedClassifiedAnalysisHistogramm
    {
    }
}
