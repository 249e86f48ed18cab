/*
 * A legend list entry for one class, with optional per-class statistics and sample text; interval
 * and discrete entries derive from it.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public class ClassEntry : LegendListEntry {

        public BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.Statistics Statistics {
            get;
            set;
        }

        public string SampleText {
            get;
            set;
        }
    }
}
