/*
 * Sort key for one row in the ranking index, ordered by group value first and ranking value
 * second, both compared with LTGeneralKeyComparer. The descending comparer negates the whole
 * result, so groups are reversed too, which still keeps the rows of one group contiguous as
 * RankingWorker needs.
 */
using System.Collections.Generic;

using BriveVik.Common.Comparison;

namespace BriveVik.Data.Common.Scripting.Worker
{
    internal class _SortTuple
    {
        public object GroupSort { get; set; }

        public object RankingSort { get; set; }

    }

    internal class _SortTupleAscendingComparer : IComparer<_SortTuple>
    {
        public int Compare(_SortTuple st1, _SortTuple st2)
        {
            int i1 = LTGeneralKeyComparer.Instance.Compare(st1.GroupSort, st2.GroupSort);
            if (i1 != 0)
            {
                return i1;
            }

            int i2 = LTGeneralKeyComparer.Instance.Compare(st1.RankingSort, st2.RankingSort);

            return i2;
        }


        public static _SortTupleAscendingComparer Instance { get; private set; } = new _SortTupleAscendingComparer();
    }
    internal class _SortTupleDescendingComparer : IComparer<_SortTuple>
    {
        public int Compare(_SortTuple st1, _SortTuple st2)
        {
            return -_SortTupleAscendingComparer.Instance.Compare(st1, st2);
        }

        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        public static _SortTupleDescendingComparer Instance { get; private set; } = new _SortTupleDescendingComparer();
    }
}
