using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Properties;
using BriveVik.Classify;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Common.Graphics;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Formlegende bei Symbolanalysen.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedSymbolanalyseFormLegend : MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // The Symbol flag selects the symbol form column.
            return EditedFeature.Symbol;
        }

        /// <summary>
		/// Liefert den Namen der Legende gemäß des Legendentyps als String
		/// zurück. Diese Methode sollte abgeleitet werden.
		/// </summary>
		public override string LegendGenericName
		{
			// The generic name comes from the analysis resources, not from
			// MapbasedLegendComponents_Resources.
			get{return Resources.Legende;}
		}
	}
}
