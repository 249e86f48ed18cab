/*
 * Builds a mask from a non-generic sequence of objects.
 */
using System.Collections;


namespace BriveVik.Maps.Providers.Masks
{
    public interface IMaskProvider
    {
        #region Interface IMaskProvider

        IMask GetMask(IEnumerable enumObjects);

        #endregion

    }
}
