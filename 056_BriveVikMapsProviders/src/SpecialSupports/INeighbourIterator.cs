/*
 * Reports neighbour support and enumerates the neighbours of a key as a non-generic sequence.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface INeighbourIterator
    {
        #region Interface INeighbourIterator

        bool SupportsGetNeighbours { get; }
        System.Collections.IEnumerable GetNeighbours(object key);
        #endregion
    }
}
