/*
 * Read-only view of a styling rule: name, title, symbolizers, an OGC filter, and minimum and
 * maximum scale denominators, each paired with a flag saying whether it is set.
 */
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;

namespace BriveVik.Maps.Layout.Styles.SLD.Common {
    internal interface IRule {
        string Name { get; }
        string Title { get; }
        IEnumerable<ISymbolizer> Symbolizers { get; }
        bool MinScaleDenominatorSpecified { get; }
        double MinScaleDenominator { get; }
        bool MaxScaleDenominatorSpecified { get; }
        double MaxScaleDenominator { get; }
        FilterType Filter { get; }
    }
}
