/*
 * A non-generic enumerable of logical layers with an int count and an int indexer.
 */
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers
{
    public interface ILogicalLayers: IEnumerable
    {
        #region Interface ILogicalLayers

        int Count { get; }
        ILogicalLayer this[int n] { get; }

        #endregion
    }
}
