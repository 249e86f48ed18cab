namespace BriveVik.Maps.Aggregation.Physical
{
    public interface IDynamicGeographicStructure
    {
    }
}
