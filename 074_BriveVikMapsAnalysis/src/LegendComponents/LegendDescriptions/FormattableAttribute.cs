/*
 * Marker telling AppendFormattingsAsExtendedProperties which properties to preformat.
 */
using System;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {

    public class FormattableAttribute : Attribute {
        public FormattableAttribute () {
        }
    }
}
