using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.WindowlessComponents;
using System;

namespace BriveVik.Maps.Analysis.Recordbased
{
    /// <summary>
    /// Basisklasse für die Symboldarstellung
    /// </summary>
    public abstract class BaseRecordbasedSymbolAnalysis : RecordbasedAnalysis
    {
        /// <summary>Besorge die Implementierung einer auf Datensätzen basierenden Analyse zurück.</summary>
        public abstract SymbolanalyseImplementation SymbolanalyseImplementation
        {
            get;
        }

        /// <summary>
        /// Besorge den Typ für den Layer. Der Layer wird für die Berechnung einer Analyse verwendet
        /// </summary>
        protected override Type LayerType
        {
            get { return typeof(SymbolAnalysisLayer); }
        }
        /// <summary>
        /// Holen der Stile für die Zeichnung von kleinen Balken/Pfeilen.
        /// </summary>
        /// <returns>Der zu verwendende LinearSymbol-Stil oder null, falls die Tabelle keinen Stil angegeben hat.</returns>
        protected override ILinearStyle OnGetStylePosArrows()
        {
            // The arrow style comes from the symbol implementation, which may return null when no
            // style is given.
            return this.SymbolanalyseImplementation.StylePosArrows;
        }

        protected override void OnUpdateLayerAfterTableChanged(WindowlessComponent layer)
        {
            base.OnUpdateLayerAfterTableChanged(layer);
            SymbolAnalysisLayer l = layer as SymbolAnalysisLayer;
            if (l != null)
            {
                // After a table change, the visibility cache, the virtual children and the size
                // sort all depend on the new records, so they are refreshed.
                l.InvalidateVisibilityCache();
                l.UpdateVirtualChilds(false);
                l.InvalidateSizeSort();
            }
        }
    }
}
