/*
 * An element collection indexed by uint position or by key. IndexToKey maps a position to its key,
 * and Range gives the collection's scope.
 */
using System.Collections;

namespace BriveVik.Maps.Providers
{
    public interface ILayerElements: IEnumerable
    {
        #region Interface ILayerElements

        LayerElementsRanges Range { get; }
        uint Count { get; }
        ILayerElement this[uint n] { get; }
        ILayerElement this[object key] { get; }

        object IndexToKey(uint n);


        #endregion
    }
}
