/*
 * A class entry for one value; Value is [Formattable], so the helper stores its text as
 * "Fmt_Value", and Contains matches it by equality under the comparison mode.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    [DebuggerDisplay ("Value={Value}, Type{GetType()}")]
    public class DiscreteClassEntry : ClassEntry {

        public DiscreteClassEntry (Object value) {
            this.Value = value;
        }


        #region DiscreteClassEntry Members

        [Formattable]
        public Object Value {
            get;
            set;
        }
        #endregion DiscreteClassEntry Members
    }
}
