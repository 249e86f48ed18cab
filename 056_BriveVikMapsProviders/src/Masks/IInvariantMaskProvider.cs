/*
 * Returns a mask and reports whether it can be obtained efficiently.
 */
namespace BriveVik.Maps.Providers.Masks
{
    public interface IInvariantMaskProvider
    {
        #region Interface IInvariantMaskProvider

        IMask GetMask();
        bool CanGetMaskEfficient();

        #endregion

    }
}
