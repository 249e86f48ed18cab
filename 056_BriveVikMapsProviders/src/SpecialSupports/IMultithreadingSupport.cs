/*
 * Reports whether a given kind of multithreaded access is supported.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IMultithreadingSupport
    {
        #region Interface IMultithreadingSupport

        bool SupportsMultithreading(MultithreadedAccessType ma);
        #endregion
    }
}
