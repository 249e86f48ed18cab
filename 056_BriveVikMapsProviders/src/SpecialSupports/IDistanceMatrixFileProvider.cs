/*
 * Returns the names of distance matrix files as a sequence of strings.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IDistanceMatrixFileProvider
    {
        #region Interface IDistanceMatrixFileProvider

        IEnumerable<string> GetDistanceMatrixFileNames();
        #endregion
    }
}
