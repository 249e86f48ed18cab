/*
 * Names two collection types, one of IConvertible values and one of strings, adding nothing to
 * their notifying bases.
 */
using System;
using BriveVik.Common.Collections;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    public class PseudKlassValCollection : NotifyingCollection<IConvertible>
    {
    }

    public class PseudKlassLabelsCollection : NotifyingStringCollection
    {
    }
}
