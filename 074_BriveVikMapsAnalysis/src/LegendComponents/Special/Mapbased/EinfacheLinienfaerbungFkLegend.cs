using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Charts;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Elemente für die Anzeige von Legenden mit der Einstellung Farbe 
    /// von Analysen bzw. von klassifizierten Analysen der Art EinfacheLinienfaerbung.
    /// </summary>
    [DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class EinfacheLinienfaerbungFkLegend :MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // Line colouring reports the FillColor flag too, so this legend looks up the same kind
            // of column as area colouring.
            return EditedFeature.FillColor;
        }

    }
}
