/*
 * Lets an object return the geographic structure it is based on.
 */
namespace BriveVik.Maps.Providers
{
    public interface IGeographicStructureBased
    {
        #region Interface IGeographicStructureBased

        IGeographicStructure GetGeographicStructure();

        #endregion
    }
}
