/*
 * Orders layer elements by their Key using the general key comparer. A null element is compared as
 * a null key rather than rejected.
 */
using System.Collections.Generic;
using BriveVik.Common.Comparison;

namespace BriveVik.Maps.Providers
{
    public class LayerElementComparer : IComparer<ILayerElement>
    {
        public static LayerElementComparer Instance = new LayerElementComparer();

        public int Compare(ILayerElement x, ILayerElement y)
        {
            object klx = x == null ? null : x.Key;
            object kly = y == null ? null : y.Key;

            return LTGeneralKeyComparer.Instance.Compare(klx, kly);
        }
    }
}
