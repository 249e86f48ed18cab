using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Der Standard-Index.
	/// </summary>
	/// <remarks>
	/// In der aktuellen Version erfolgt keine Indizierung des übergebenen Objektes im Konstruktor. Der Index wird im ersten
	/// Aufruf des IIndex[..]-Indexers erstellt.
	/// </remarks>
	public class SimpleIndexBase : Index<Object, ICollection<int>>, IEnumerable<GroupingElement>, System.Collections.IEnumerable, IIndex, ISimpleIndex, IIsColumnUniqueSupport
	{
		/// <summary>
		/// Entries with at least this many row positions become sorted sets so Contains and Remove
		/// avoid a linear scan.
		/// </summary>
		public int ConvertToSortedSetThreashold { get; set; } = 20;

		public SimpleIndexBase(string name) : base(name, SimpleIndexEqualityComparer.Default, 0)
		{}

		public SimpleIndexBase(string name, int capacity) : base(name, SimpleIndexEqualityComparer.Default, capacity) { }

		public SimpleIndexBase(string name, IEqualityComparer<object> comparer, int capacity) : base(name, comparer, capacity) {}

		protected virtual object ToInternalValue(object externalValue)
		{
			return externalValue;
		}

		protected virtual object ToExternalValue(object internalValue)
		{
			return internalValue;
		}

		public void Clear()
		{
			// Does nothing while the index is disabled.
			if (Enabled)
			{
				m_Idx = CreateDictionary();
			}
		}

		protected void CheckConvertIndexEntry(object key, ref ICollection<int> values)
		{
			if (values.Count < ConvertToSortedSetThreashold) {
				// Die Liste ist noch zu kurz, um umgewandelt zu werden.
				return;
			};
			if (values is SortedSet<int>) {
				// Bereits umgewandelt.
				return;
			}
			// Both the dictionary entry and the caller's reference are replaced, so later changes
			// go to the set. A converted entry never turns back into a list.
			var set = new SortedSet<int>(values);
			m_Idx[key] = set;
			values = set;
			
		}

		/// <summary>
		/// Fügt dem Index eine Zeilenposition zu einem Schlüssel hinzu.
		/// </summary>
		/// <param name="key">Der Wert, der eingetragen werden soll.</param>
		/// <param name="idx">Der zugehörige Wert, der eingetragen werden soll.</param>
		/// <summary>
		/// Fügt dem Index eine Zeilenposition zu einem Schlüssel hinzu, ohne auf Doppelte zu prüfen.
		/// </summary>
		public void Add(object key, int idx)
		{
			Add(key, idx, false);
		}

		public virtual void Add(object key, int idx, bool checkDistinct)
		{
			// Keys are always stored in internal form.
			key = ToInternalValue(key);
			ICollection<int> list = null;
			if (!m_Idx.TryGetValue(key, out list))
			{
				list = new List<int>();
				m_Idx.Add(key, list);
			}
			// Conversion happens only on the distinct path; during a full build lists grow
			// unchecked.
			if (checkDistinct)
				CheckConvertIndexEntry(key, ref list);
			if (!checkDistinct || !list.Contains(idx))
			{
				list.Add(idx);
			}
		}

		#region ISImpleIndex Members

		public int this[object key]
		{
			get
			{
				var all = GetAll(key);
				if (all == null)
				{
					return -1;
				}
				// Returns -1 for an unknown key or an emptied entry; for a sorted set, the lowest
				// position is returned.
				return System.EnumerableExtensions.FirstOrDefault<int>(all.Values, -1);
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return ((IEnumerable<GroupingElement>)this).GetEnumerator();
		}

		IEnumerator<GroupingElement> IEnumerable<GroupingElement>.GetEnumerator()
		{
			if (!IndexCreationInProgress)
			{
				EnsureValid();
			}
			foreach (var element in m_Idx)
			{
				yield return new GroupingElement(ToExternalValue(element.Key), element.Value);
			}
		}

		public GroupingElement GetAll(object keyArg)
		{
			EnsureValid();
			var key = ToInternalValue(keyArg);
			try
			{
				ICollection<int> list = null;
				if (!m_Idx.TryGetValue(key, out list))
				{
					return null;
				}
				// The caller's key is returned, not the stored internal one.
				return new GroupingElement(keyArg, list);
			}
			catch
			{
				// Any failure during lookup is treated like a missing key.
				return null;
			}
		}

		#endregion

		bool IIsColumnUniqueSupport.IsColumnUnique(bool ignoreDBNull)
		{
			EnsureValid();
			foreach (var element in m_Idx)
			{
				// With ignoreDBNull, DBNull may occur in several rows. An empty index counts as
				// unique.
				if (ignoreDBNull && element.Key is DBNull)
				{
					continue;
				}
				if (element.Value.Count > 1)
				{
					return false;
				}
			} return true;
		}
	}
}
