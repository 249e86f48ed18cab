/*
 * Index over one key column of a table: each non-null key is stored with its row index as a pair,
 * the pairs are sorted, and Keys holds the distinct keys. CreateForDataset fills the pairs and
 * calls CreateIndex; FindIndex then gives a key's position in Keys and FindSourceIndices gives all
 * row indexes with that key. Both lookups convert the key to the column's type and rely on the
 * pair list being sorted, so CreateIndex must run again after pairs are added directly.
 * m_expectedNext remembers where the last match ended so that lookups in ascending key order can
 * skip the binary search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Indexing
{
	/// <summary>
	/// SimpleIndex
	/// </summary>
	public class SimpleIndex : List<_RowKeyPair>
	{
        /// <summary>
        /// 
        /// </summary>
        System.Collections.ArrayList m_keys = new System.Collections.ArrayList();

        /// <summary>
        /// 
        /// </summary>
        Type m_DataType;

        /// <summary>
        /// 
        /// </summary>
		RowKeyPairType m_rowKeyPairType;

        /// <summary>
        /// 
        /// </summary>
		private enum RowKeyPairType
		{
			Generic,
			String,
			Comparable
		}

        public SimpleIndex()
        {
        }

		/// <summary>
		/// 
		/// </summary>
		public bool CreateIndex()
		{
			try
			{
				// The pair type decides the sort order; Keys is then built by keeping each key
				// that differs from the one before it.
				this.Sort();
				m_keys = new System.Collections.ArrayList(this.Count);
				bool bSorted = true;
				object oldKey = null;
				for (int i = 0; i < this.Count; i++)
				{
					_RowKeyPair rkp = this[i];
					if (rkp.Key.Equals(oldKey))
					{
						continue; // bleibt auf oldKey; wir bauen einen DistinctIndex
					}
					
					m_keys.Add(rkp.Key);
					oldKey = rkp.Key;

					// um "(0..9)" zu vermeiden gehen wir extra;
					// das Sortieren mit dem WirbelComparer ist sehr langsam,
					// also machen wir es nur, wenn es auch gebraucht wird:
					bSorted &= (m_keys.Count < 2) || !(m_keys[m_keys.Count - 1] is IComparable) || (((IComparable)m_keys[m_keys.Count - 1]).CompareTo(m_keys[m_keys.Count - 2]) > 0);
				}
				// Keys must be in the default comparer's order for FindIndex's BinarySearch, so
				// when a collected key is not above the previous one, e.g. 5 followed by 3, the
				// final m_keys.Sort() reorders them. Keys that are not IComparable do not clear
				// bSorted.
				if (!bSorted)
				{
					m_keys.Sort(WirbelComparer.Instance);
					m_keys.Sort();
				}
				return true;
			}
			catch
			{
				// Any exception, for example keys that cannot be compared while sorting, returns
				// false and leaves Keys as far as it was built.
				return false;
			}
		}

		/// <summary>
		/// FindIndex
		/// </summary>
		public int FindIndex(Object key)
		{
			if (m_DataType != null && key != null && m_DataType != key.GetType())
			{
				// A key of another type is converted to the column type first, e.g. int 5 for a
				// double column becomes 5.0; a failed conversion throws out of the method.
				key = Convert.ChangeType(key, m_DataType);
			}

			_RowKeyPair cmpmmy = CreateRKP(key, 0);

			int nIndex = base.BinarySearch(cmpmmy);
			if (nIndex >= 0)
			{
				object mykey = base[nIndex].Key;
				// The matched key is then looked up in Keys, so the result is a position among the
				// distinct keys, or -1 if the key is absent.
				int nKeyDistinctIndex = this.Keys.BinarySearch(mykey);
				return nKeyDistinctIndex;
			}
			return -1;
		}

		/// <summary>
		/// 
		/// </summary>
		int m_expectedNext;

		/// <summary>
		/// 
		/// </summary>
		public List<int> FindSourceIndices(Object key)
		{
			List<int> intlist = new List<int>(10);

			if (m_DataType != null && key != null && m_DataType != key.GetType())
			{
				key = Convert.ChangeType(key, m_DataType);
			}

			_RowKeyPair cmpmmy = CreateRKP(key, 0);

			int nIndex = m_expectedNext;
			// The guessed position is used only if the entry there equals the probe, so a stale
			// guess, for example after a rebuild, falls back to BinarySearch.
			if (nIndex >= this.Count || !(base[nIndex].Equals(cmpmmy)))
			{	
				nIndex = base.BinarySearch(cmpmmy);
			}
						
			// der Index kann auch bei 0 stehen, darf aber nicht negativ sein!
			if (nIndex >= 0) 
			{
				int j = nIndex;
				// BinarySearch can land anywhere in a run of equal entries, so the scan first
				// walks back to the start of the run and then collects forward, e.g. with entries
				// A, A, B for rows 4, 7, 1 a lookup of A returns [4, 7] and sets m_expectedNext to
				// 2.
				while (j > 0 && base[nIndex].Equals(base[j-1]))
					j--;

				for (; j < this.Count && base[nIndex].Equals(base[j]); j++)
				{
					intlist.Add(base[j].Row);
				}

				// Past the end the guess wraps to 0. When the key is not found the list stays
				// empty and m_expectedNext keeps its old value.
				if (j < this.Count)
				{
					m_expectedNext = j;
				}
				else
				{
					m_expectedNext = 0;
				}
			}

			return intlist;
		}

		/// <summary>
		/// 
		/// </summary>
		public System.Collections.ArrayList Keys
		{
			get
			{
				return m_keys;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private _RowKeyPair CreateRKP(object obj, int row)
		{
			switch (m_rowKeyPairType)
			{
				case RowKeyPairType.String:
					return new _StringRowKeyPair(Convert.ToString(obj), row);
				case RowKeyPairType.Comparable:
					// The cast throws if a value is not IComparable.
					return new _ComparableRowKeyPair((IComparable)obj, row);
				default:
					return new _RowKeyPair(obj, row);
			}
		}

        /// <summary>
        /// Creates this index based on the given dataset.
        /// </summary>
        public void CreateForDataset(IDataTable dt, string keyColumn)
        {
            this.Clear();
            this.Capacity = dt.RowCount;

			DataColumn dc = null;
			Type dataType = null;
			try
			{
				dc = dt.Columns[keyColumn];
				dataType = dc.DataType;
			}
			catch
			{
				// If the column cannot be found, the index is built empty and the previous pair
				// type and data type stay in effect.
				this.CreateIndex();
				return;
			}

			if (dataType == typeof(System.String))
			{
				m_rowKeyPairType = RowKeyPairType.String;
			}
			else if (BriveVik.Common.ComponentModel.LTComponentHelper.MatchType(dataType, typeof(IComparable)))
			{
				m_rowKeyPairType = RowKeyPairType.Comparable;
			}
			else
			{
				m_rowKeyPairType = RowKeyPairType.Generic;
			}
			m_DataType = dataType;

			int nOrdinal = dc.Ordinal;
			for (int i = 0; i < dt.RowCount; i++)
			{
				object key = dt[i, nOrdinal];
				// Null and DBNull keys are left out, so those rows cannot be found by any lookup.
				if (key != null && !(key is DBNull))
				{
					_RowKeyPair rkp = CreateRKP(key, i);
					this.Add(rkp);
				}
			}

            this.CreateIndex();
        }
	}
}
