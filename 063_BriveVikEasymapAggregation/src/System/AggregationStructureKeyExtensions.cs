using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical.PointStructures;

namespace System
{
    /// <summary>
    /// Key() for structures that are both a component and a geographic structure, so the call
    /// is not ambiguous between the two general overloads. Both give the physical key.
    /// </summary>
    public static class AggregationStructureKeyExtensions
    {
        public static string Key(this AggregationStructureComponent ast)
        {
            return ((ILTComponent)ast).Key();
        }

        public static string Key(this PointStructure ps)
        {
            return ((ILTComponent)ps).Key();
        }
    }
}
