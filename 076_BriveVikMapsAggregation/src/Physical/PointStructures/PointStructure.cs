namespace BriveVik.Maps.Aggregation.Physical.PointStructures
{
    public partial class PointStructure : PointStructureBase
    {
    }
}
