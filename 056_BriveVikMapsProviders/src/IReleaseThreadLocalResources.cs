/*
 * Lets a caller ask an object to release the resources it holds per thread.
 */
namespace BriveVik.Maps.Providers
{
    public interface IReleaseThreadLocalResources
    {
        #region Interface IReleaseThreadLocalResources

        void ReleaseThreadLocalResources();

        #endregion Interface IReleaseThreadLocalResources
    }
}
