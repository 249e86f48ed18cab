/*
 * Exposes, read-only, the aggregation structure an object is bound to.
 */
namespace BriveVik.Maps.Aggregation.Physical.Data
{
    public interface IStructureBound
    {
        AggregationStructure Struktur { get; }
    }
}
