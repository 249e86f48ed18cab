/*
 * Computes the rank of a row by its RankingColumn value, optionally counted within the groups of
 * GroupColumn. On the first GetValue every row of the column's data source becomes a group and
 * ranking pair and the pairs are sorted; each lookup then binary-searches that index and counts
 * its position. Equal values share the lowest rank, and StartResult offsets the result.
 */
using BriveVik.Common.Comparison;
using System;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Scripting.Worker
{
    internal class RankingWorker
    {

        public Column RankingColumn { get; set; }
        public Column GroupColumn { get; set; }

        public bool RankDescending { get; set; } = true;

        public int StartResult { get; set; } = 1;


        List<_SortTuple> SortIndex;
        /// <summary>
        /// Rows divided by distinct non-null group values, at least 1; 0 when no row has a group
        /// value. Serves as the stride for the fast walk back to a group's first row.
        /// </summary>
        int AvgRowsPerGroup;


        IComparer<_SortTuple> Comparer
        {
            get
            {
                if (RankDescending)
                {
                    return _SortTupleDescendingComparer.Instance;
                }
                return _SortTupleAscendingComparer.Instance;
            }
        }

        /// <summary>
        /// The index is built once and reused; nothing in this class rebuilds it. A null row, or a
        /// row whose values are not in the index, yields -1.
        /// </summary>
        public int GetValue(object row)
        {
            if (SortIndex == null)
            {
                BuildSortIndex();
            }

            if (row == null)
            {
                return -1;
            }

            var st = CreateSortTuple(row);

            int i = SortIndex.BinarySearch(st, Comparer);
            if (i < 0)
            {
                return -1;
            }

            // Walks back over equal entries so ties get the first position, e.g. descending 50,
            // 40, 40, 30 gives both 40s rank 2 with StartResult 1.
            while (i > 0 && Comparer.Compare(SortIndex[i], SortIndex[i - 1]) == 0)
            {
                i--;
            }

            if (GroupColumn == null)
            {
                return i + StartResult;
            }

            // With groups the index is sorted by group first, so the rank is the distance from the
            // group's first entry.
            int ir = i;

            var AvgRowsPerGroupDiv3 = AvgRowsPerGroup / 3;
            // Jumps in AvgRowsPerGroup steps only when that is 6 or more, e.g. 12 rows in 2 groups
            // give a stride of 6; the linear walk below covers the remaining partial step.
            if (AvgRowsPerGroupDiv3 > 1)
            {
                while ((ir - AvgRowsPerGroup >= 0) && LTGeneralKeyComparer.Instance.Compare(SortIndex[ir].GroupSort, SortIndex[ir - AvgRowsPerGroup].GroupSort) == 0)
                    ir -= AvgRowsPerGroup;
            }
            while (ir > 0 && LTGeneralKeyComparer.Instance.Compare(SortIndex[ir].GroupSort, SortIndex[ir - 1].GroupSort) == 0)
            {
                ir--;
            }

            // E.g. a group occupying indices 3 and 4: the row at 4 gives 4 - 3 + 1 = 2.
            return (i - ir) + StartResult;
        }


        private _SortTuple CreateSortTuple(object row)
        {
            var rankProp = RankingColumn.PropertyDescriptor;
            var groupProp = GroupColumn?.PropertyDescriptor;

            var st = new _SortTuple();
            st.RankingSort = rankProp.GetValue(row);
            if (groupProp != null)
            {
                st.GroupSort = groupProp.GetValue(row);
            }

            return st;
        }

        private void BuildSortIndex()
        {
            var ds = RankingColumn.DataSource;

            SortIndex = new List<_SortTuple>(ds.Rows.Count);
            var groups = new HashSet<object>();
            foreach (var row in ds.Rows)
            {
                var st = CreateSortTuple(row);
                SortIndex.Add(st);
                if (st.GroupSort != null)
                {
                    groups.Add(st.GroupSort);
                }
            }
            SortIndex.Sort(Comparer);

            if (groups.Count == 0)
            {
                AvgRowsPerGroup = 0;
            }
            else
            {
                AvgRowsPerGroup = Math.Max(1, SortIndex.Count / groups.Count);
            }

        }


    }
}
