/*
 * Yields, for each row of an IDataTable, the sum of the chosen columns as a double. Unlike
 * MultiDataColumnIterator, GetEnumerator hands out a new instance that shares the table, the
 * column ordinals and the row limit.
 */
using System;
using System.Collections;

namespace BriveVik.Data.Enumerators {
	public class SumMultiDataColumnIterator : IEnumerable, IEnumerator, IDisposable {
		IDataTable m_dt;
		int[] m_nColumns;

		int m_nCurrentRow;
		int m_nMaxRow;

		public SumMultiDataColumnIterator(IDataTable dt, int[] nColumns) {
			m_dt = dt;
			m_nColumns = nColumns;

			m_nCurrentRow = -1;
			// The row count is fixed at construction, and each loop gets its own cursor.
			m_nMaxRow = dt.RowCount;
		}

		public SumMultiDataColumnIterator(IDataTable dt, string[] sColumns) {
			m_dt = dt;
			m_nColumns = new int[sColumns.Length];
			for(int i = 0; i < sColumns.Length; i++)
				m_nColumns[i] = m_dt.Columns[sColumns[i]].Ordinal;

			m_nCurrentRow = -1;
			m_nMaxRow = dt.RowCount;
		}

		#region IEnumerator Member

		public int ColumnCount {
			get {
				return m_nColumns.Length;
			}
		}

		public void Reset() {
			m_nCurrentRow = -1;
		}

		public IEnumerator GetEnumerator() {
			m_nCurrentRow = -1;
			SumMultiDataColumnIterator it = new SumMultiDataColumnIterator(m_dt, m_nColumns);
			it.m_nMaxRow = m_nMaxRow;
			return it;
		}

		public object Current {
			get {
				double sum = 0;
				for(int i = 0; i < ColumnCount; i++) {
					double item = Convert.ToDouble(m_dt[m_nCurrentRow, m_nColumns[i]]);
					sum += item;
				}
				return sum;
			}
		}

		public bool MoveNext() {
			m_nCurrentRow++;
			return m_nCurrentRow < m_nMaxRow;
		}

		#endregion

		#region IDisposable Member

		public void Dispose() {
			m_dt = null;
		}

		#endregion
	}
}
