/*
 * A class entry covering From to To, stored as given; Contains uses them as the lower and upper
 * class bounds, and the helper stores their text as "Fmt_From" and "Fmt_To".
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    [DebuggerDisplay ("From={From}, To={To}, Type{GetType()}")]
    public class IntervalClassEntry : ClassEntry {

        public IntervalClassEntry (object from, object to) {
            this.From = from;
            this.To = to;
        }

        #region IntervalClassEntry Members

        [Formattable]
        public Object From {
            get;
            set;
        }

        [Formattable]
        public Object To {
            get;
            set;
        }
        #endregion IntervalClassEntry Members
    }
}
