/*
 * Picks which data sources a table selection shows: base layer holders are dropped, as are
 * geographic layers whose logical layer is a dead-border, decoration, area-text or aggregation
 * base layer, and everything else passes.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit {
    public static class TabellenAuswahlFilter {
        /// <summary>
        /// Filtering is lazy: each source is tested by Anzeigen only when the result is enumerated,
        /// so later changes to the source sequence show up.
        /// </summary>
        public static IEnumerable<ILTComponent> RelevantDataSources(this IEnumerable<ILTComponent> dataSources) {
            foreach (ILTComponent ds in dataSources) {
                if (Anzeigen(ds)) {
                    yield return ds;
                }
            }
        }

        /// <summary>
        /// A null argument, or a layer whose LogicalLayer is null, fails every type test and so
        /// returns true.
        /// </summary>
        public static bool Anzeigen(object ds) {
            if (ds is BaseLayerHolderComponent) {
                return false;
            }

            if (ds is GeographicLayer glayer) {
                if (glayer.LogicalLayer is ILogicalDeadBorderLayer ||
                    glayer.LogicalLayer is ILogicalDecorationLayer ||
                    glayer.LogicalLayer is ILogicalAreatextLayer) {
                    return false;
                }
            }

            if (ds is GeographicLayer lGlayer && lGlayer.LogicalLayer is AggregationBaseLayer) {
                return false;
            }

            return true;
        }
    }
}
