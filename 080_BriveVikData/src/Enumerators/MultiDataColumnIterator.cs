/*
 * Walks an IDataTable row by row and yields the values of several chosen columns as a new object[]
 * per row, in the given column order. The class is its own enumerator: GetEnumerator resets and
 * returns this same instance. Two loops over it therefore share one cursor, and a nested loop
 * restarts the outer one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Enumerators {
	public class MultiDataColumnIterator : IEnumerable<object[]>, IEnumerator<object[]>, IDisposable {
		IDataTable m_dt;
		int[] m_nColumns;

		int m_nCurrentRow;
		int m_nMaxRow;

		public MultiDataColumnIterator(IDataTable dt, int[] nColumns) {
			m_dt = dt;
			m_nColumns = nColumns;

			m_nCurrentRow = -1;
			// The row count is captured here, so rows added later are not visited.
			m_nMaxRow = dt.RowCount;
		}

		public MultiDataColumnIterator(IDataTable dt, string[] sColumns) {
			m_dt = dt;
			m_nColumns = new int[sColumns.Length];
			for(int i = 0; i < sColumns.Length; i++)
				m_nColumns[i] = m_dt.Columns[sColumns[i]].Ordinal;

			m_nCurrentRow = -1;
			m_nMaxRow = dt.RowCount;
		}

		#region IEnumerator Member

		public void Reset() {
			m_nCurrentRow = -1;
		}

		public int ColumnCount {
			get {
				return m_nColumns.Length;
			}
		}

		public IEnumerator<object[]> GetEnumerator() {
			m_nCurrentRow = -1;
			return this;
		}

		IEnumerator IEnumerable.GetEnumerator() {
			m_nCurrentRow = -1;
			return this;
		}

		/// <summary>
		/// Each read of Current builds a fresh array, so callers may keep it; reading Current
		/// before MoveNext uses row -1.
		/// </summary>
		private object[] GetCurrent() {
			object[] daten = new object[ColumnCount];
			for(int i = 0; i < ColumnCount; i++) {
				daten[i] = m_dt[m_nCurrentRow, m_nColumns[i]];
			}
			return daten;
		}

		object[] IEnumerator<object[]>.Current {
			get {
				return GetCurrent();
			}
		}

		public object Current {
			get {
				return GetCurrent();
			}
		}

		public bool MoveNext() {
			m_nCurrentRow++;
			return m_nCurrentRow < m_nMaxRow;
		}

		#endregion

		#region IDisposable Member

		/// <summary>
		/// Dispose only rewinds the cursor and keeps the table reference, so the instance can still
		/// be enumerated.
		/// </summary>
		public void Dispose() {
			m_nCurrentRow = -1;
		}

		#endregion
	}
}
