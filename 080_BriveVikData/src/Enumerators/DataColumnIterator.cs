/*
 * Enumerates the values of one column of an IDataTable row by row, and offers an order-sensitive
 * hash over any sequence of values. The column is resolved once in the constructor, by ordinal or
 * by name. Each GetEnumerator hands out a fresh InnerEnumerator with its own row cursor, so nested
 * loops over one iterator don't disturb each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Enumerators {
	public class DataColumnIterator : IEnumerable, IDisposable {
		IDataTable m_dt;
		int m_nColumn;

		public DataColumnIterator(IDataTable dt, int nColumn) {
			m_dt = dt;
			m_nColumn = nColumn;

			if(m_nColumn < 0) throw new InvalidOperationException("Column not found");
		}

		public DataColumnIterator(IDataTable dt, string sColumn) {
			m_dt = dt;

			if(dt.Columns[sColumn] == null) throw new InvalidOperationException("Column not found");
			m_nColumn = dt.Columns[sColumn].Ordinal;
			if(m_nColumn < 0) throw new InvalidOperationException("Column not found");
		}

		#region Inner enumerator classe
		class InnerEnumerator : IEnumerator {
			DataColumnIterator m_dci;
			int m_nCurrentRow;

			internal InnerEnumerator(DataColumnIterator dci) {
				m_dci = dci;
				m_nCurrentRow = -1;
				if(m_dci.m_nColumn < 0) throw new InvalidOperationException("Column not found");
			}

			public object Current {
				get {
					return m_dci.m_dt[m_nCurrentRow, m_dci.m_nColumn];
				}
			}

			public bool MoveNext() {
				if(m_dci.m_dt == null) return false;
				m_nCurrentRow++;
				// RowCount is read on every step, so rows added during iteration are visited;
				// after Dispose clears the table, MoveNext returns false.
				return (m_nCurrentRow < m_dci.m_dt.RowCount);
			}

			public void Reset() {
				m_nCurrentRow = -1;
			}
		}
		#endregion

		#region IEnumerable Member
		public IEnumerator GetEnumerator() {
			return new InnerEnumerator(this);
		}
		#endregion

		#region Dispose Member
		public void Dispose() {
			m_dt = null;
		}
		#endregion

		#region Hashcode
		private static int RotShift(int arg, int n) {
			if(n > 4) throw new ArgumentException();
			int l = arg << n;
			int r = arg >> (4 - n);
			return (l | r);
		}

		/// <summary>
		/// Null input gives int.MinValue and an empty sequence gives 0. Nulls are skipped but still
		/// advance z, so position matters: for the third cell, its hash h becomes (h &lt;&lt; 3) |
		/// (h &gt;&gt; 1) before the XOR.
		/// </summary>
		public static int GetDataHash(IEnumerable daten) {
			if(daten == null) return int.MinValue;

			int hash = 0;
			int z = 0;
			foreach(object o in daten) {
				z++;
				if(o != null) {
					int hashZelle = o.GetHashCode();
					hashZelle = RotShift(hashZelle, z % 4);
					hash ^= hashZelle;
				}
			}
			return hash;
		}
		#endregion
	}
}
