using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Elemente für die Anzeige von Legenden mit der Einstellung Farbe 
    /// von Analysen bzw. von klassifizierten Analysen der Art EinfacheFlaechenfarbung.
    /// </summary>
    public class EinfacheFlaechenfarbungFkLegend :MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // Selects the fill-colour column of the classified implementation for this legend.
            return EditedFeature.FillColor;
        }

    }
}
