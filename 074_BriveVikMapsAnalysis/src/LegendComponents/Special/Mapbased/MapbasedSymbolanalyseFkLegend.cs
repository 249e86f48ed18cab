using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Farblegende bei Symbolanalysen.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedSymbolanalyseFkLegend: MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // The symbol colour legend uses the fill-colour column.
            return EditedFeature.FillColor;
        }
    }
}
