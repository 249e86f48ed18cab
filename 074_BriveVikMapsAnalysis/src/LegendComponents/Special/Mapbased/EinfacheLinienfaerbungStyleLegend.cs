using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Style-Legende bei einfachen Linienfänrbungen.
    /// </summary>
    public class EinfacheLinienfaerbungStyleLegend : MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse.
        /// </summary>
        public EinfacheLinienfaerbungStyleLegend()
        {
			// Sets the inherited sample width factor to 2.5, the same value the line combi legend
			// uses.
			this.m_cgSampleWidthFactor=2.5f;
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // The Style flag selects the line style column instead of the colour column.
            return EditedFeature.Style;
        }

        /// <summary>
        /// Liefert den Namen der Legende gemäß des Legendentyps als String
        /// zurück.
        /// </summary>
        public override string LegendGenericName
        {
            get { return MapbasedLegendComponents_Resources.Linienstil;}
        }
    }
}
