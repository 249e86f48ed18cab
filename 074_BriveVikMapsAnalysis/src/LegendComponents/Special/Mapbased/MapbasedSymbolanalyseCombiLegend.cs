/*
 * Shows the combined-symbol legend of a symbol analysis, sized to the map scale through its base
 * class. It rebuilds its child elements when the base class asks for it or when converting a
 * symbol size of 1 into legend units gives a different result than at the last check.
 */
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Charts;
using BriveVik.Classify;

using Klassifizierung = BriveVik.Classify.Klassifizierung;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Formlegende bei Symbolanalysen.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedSymbolanalyseCombiLegend : MapBasedClassifiedAnalysisScaleAdaptedLegend
    {
        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.CombiSymbol;
        }

        /// <summary>
        /// Rechnet die Symbolgröße der Analyse in die Maßeinheit der Legende um.
        /// </summary>
        /// <returns>Die umgerechnete Symbolgröße.</returns>
        protected override float GetSymbolsizeInMeasurementUnits(float fSymbolsize)
        {
            return SymbolanalyseLegendHelper.GetSymbolsizeInMeasurementUnits(Analyse, fSymbolsize);
        }

        /// <summary>
        /// Result of the last size-1 conversion; it starts at 0, so the first check with a nonzero
        /// result triggers a rebuild.
        /// </summary>
        private float fLastSymbolsize;

        protected override bool OnAnalyseChanged_MustInsertChildElements(IEnumerable<LTComponentChangedEventArgs> args)
        {
            if (base.OnAnalyseChanged_MustInsertChildElements(args))
                return true;

            // Size 1 serves as a probe: if its converted value moves from 0.5 to 0.8, the change
            // alone forces a rebuild.
            float symbolsize = GetSymbolsizeInMeasurementUnits(1);
            if (symbolsize != fLastSymbolsize)
            {
                // Stored before returning true, so a repeat call with the same size returns false.
                fLastSymbolsize = symbolsize;
                return true;
            }

            return false;
        }
    }
}
