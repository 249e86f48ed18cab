namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    public abstract partial class PointStructureBase
    {
    }
}
