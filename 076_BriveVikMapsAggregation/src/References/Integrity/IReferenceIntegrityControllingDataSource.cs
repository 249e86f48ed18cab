/*
 * Lets a data source carry out a passed reference integrity check.
 */
namespace BriveVik.Maps.Aggregation.References.Integrity
{
    public interface IReferenceIntegrityControllingDataSource
    {
        void RunIntegrity(DataSourceReferenceIntegrity refInt);
    }
}
