/*
 * Summary statistics of the classified data; Minimum and Maximum keep the data's own type and
 * carry the Formattable marker.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    [DebuggerDisplay("Minimum={Minimum}, Maximum={Maximum}, Count={Count}, Sum={Sum}, Type{GetType()}")]
    public class CommonStatistics {
        [Formattable]
        public Object Minimum;
        [Formattable]
        public Object Maximum;
        public int Count;
        public double Sum;
    }
}
