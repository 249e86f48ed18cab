/*
 * Walks one column of a DataTable row by row, yielding each cell value and skipping rows whose
 * state is Deleted. The object is its own enumerator, so GetEnumerator resets the shared row
 * cursor and returns this same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;
using BriveVik.Data.Common.Extensions;

namespace BriveVik.EasyMap.Analysis.Data
{
    [Serializable()]
    public class DataColumnIterator : IEnumerable, IEnumerator
    {
        private DataTable   m_dt;
        private int         m_nColumn;
        private int         m_nCurrentRow;

        public DataColumnIterator(DataTable dt, int nColumn)
        {
            m_dt = dt;
            m_nColumn = nColumn;
            m_nCurrentRow = -1;
        }

        public void Reset()
        {
            m_nCurrentRow = -1;
        }

        public IEnumerator GetEnumerator()
        {
            m_nCurrentRow = -1;
            return (this);
        }

        public object Current
        {
            get
            {
                return m_dt.Rows[m_nCurrentRow][m_nColumn];
            }
        }

        public bool MoveNext()
        {
            m_nCurrentRow++;
            // Deleted rows are skipped because their current values can't be read; with rows 0 and
            // 1 deleted, the first call ends on row 2.
            while (m_nCurrentRow < m_dt.Rows.Count && m_dt.Rows[m_nCurrentRow].RowState == DataRowState.Deleted)
            {
                m_nCurrentRow++;

            }
            return (m_nCurrentRow < m_dt.Rows.Count);
        }
    }
}
