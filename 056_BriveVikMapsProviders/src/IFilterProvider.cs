/*
 * Returns an element filter for a given geographic structure.
 */
namespace BriveVik.Maps.Providers
{
    public interface IFilterProvider
    {
        #region Interface IFilterProvider

        IFilter GetElementFilterFor(IGeographicStructure gs);

        #endregion
    }
}
