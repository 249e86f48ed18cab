using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Die Indizes einer Datenquelle, gefunden über den Namen (die Spalte) und den Indextyp.
	/// </summary>
	public class IndexCollection : IEnumerable<IIndex>, IDisposable
	{
		private readonly List<IIndex> m_List = new List<IIndex>();

		public int Count
		{
			get { return m_List.Count; }
		}

		public void Add(IIndex index)
		{
			if (index == null)
				throw new ArgumentNullException("index");
			if (!m_List.Contains(index))
				m_List.Add(index);
		}

		public bool Contains(IIndex index)
		{
			return m_List.Contains(index);
		}

		public bool Contains(string name)
		{
			return this[name] != null;
		}

		public bool Contains(string name, Type indexType)
		{
			return Find(name, indexType) != null;
		}

		public bool Remove(IIndex index)
		{
			if (!m_List.Remove(index))
				return false;
			(index as IDisposable)?.Dispose();
			return true;
		}

		/// <summary>
		/// Entfernt alle Indizes mit diesem Namen.
		/// </summary>
		public void Remove(string name)
		{
			foreach (var index in m_List.FindAll(i => i.Name == name))
				Remove(index);
		}

		public void Clear()
		{
			foreach (var index in m_List.ToArray())
				Remove(index);
		}

		/// <summary>
		/// Der erste Index mit diesem Namen, gleich welchen Typs.
		/// </summary>
		public IIndex this[string name]
		{
			get { return m_List.Find(i => i.Name == name); }
		}

		/// <summary>
		/// Der Index mit diesem Namen und genau diesem Typ; ohne Typ ein SimpleIndex, wie ihn
		/// AddIndex dann anlegt.
		/// </summary>
		public IIndex this[string name, Type indexType]
		{
			get { return Find(name, indexType); }
		}

		private IIndex Find(string name, Type indexType)
		{
			if (indexType == null)
				indexType = typeof(SimpleIndex);
			return m_List.Find(i => i.Name == name && i.GetType() == indexType);
		}

		public IEnumerator<IIndex> GetEnumerator()
		{
			// A copy, so an index may be added or removed while the collection is walked.
			return ((IEnumerable<IIndex>)m_List.ToArray()).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Dispose()
		{
			Clear();
		}
	}
}
