/*
 * Wraps each value in a one-property row object so a grid shows the values as a single column
 * named Wert. GetItemProperties reports the row type's properties instead of the raw values'
 * properties. Apart from Clear and the indexer setter, every member that would change or search
 * the list throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Exception = System.Exception;

namespace BriveVik.Easymap.Aggregation.Data.LinkedReferenceIntegrityCheckedDataSource_Internal
{
	/// <summary>
	/// Typisierte Liste, die an GridView oder ähnliches gebunden werden kann
	/// </summary>
	internal class ListBoundTypedList : IList, ITypedList
	{	
		private class _Row
		{	
			public _Row(object wert)
			{
				Wert = wert;
			}
			/// <summary>
			/// This converter controls how Wert is turned into display text in a bound grid.
			/// </summary>
			[TypeConverter(typeof(BriveVik.Data.FormatSettings.TextFormatSetting))]
			public object Wert
			{
				get;
				set;
			}
		}

		private List<_Row> m_rows;

		/// <summary>
		/// Liste leer erstellen
		/// </summary>
		public ListBoundTypedList()
		{	
			m_rows = new List<_Row>();
		}

		/// <summary>
		/// Liste aus anderer Sammlung erstellen
		/// </summary>
		/// <param name="e">Werte, aus denen die Zeilen erstellt werden</param>
		public ListBoundTypedList(IEnumerable<object> e)
		{
			// Values are wrapped in enumeration order, one row per value, so null and duplicate
			// values each get their own row.
			m_rows = (from w in e select new _Row(w)).ToList();
		}
		
		#region IList-Interface
		
		public int Add(object value)
		{
			throw new NotSupportedException();
		}
		
		public void Clear()
		{
			m_rows.Clear();
		}
		
		public bool Contains(object value)
		{
			throw new NotSupportedException();
		}
		
		public int IndexOf(object value)
		{
			throw new NotSupportedException();
		}
		
		public void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}
		
		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}
		
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		
		public void Remove(object value)
		{
			throw new NotSupportedException();
		}
		
		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}
		
		public object this[int index]
		{
			get
			{
				return m_rows[index];
			}
			set
			{
				// A value that is not a _Row is stored as null at that index.
				m_rows[index] = value as _Row;
			}
		}
		#endregion
		
		
		#region IList, ICollection-Interfaces
		
		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}
		
		public int Count
		{
			get
			{
				return m_rows.Count;
			}
		}
		
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		public object SyncRoot
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		#endregion
		
		
		#region IEnumerable
		/// <summary>
		/// Gibt einen Iterator über die Zeilen zurück
		/// </summary>
		/// <returns>Iterator</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Enumerates the _Row wrappers, not the wrapped values, to match what the indexer
			// returns.
			return m_rows.GetEnumerator();
		}
		#endregion
		
		
		#region ITypedList-Interface
		
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// listAccessors is ignored, so every caller gets the single Wert column.
			return TypeDescriptor.GetProperties(typeof(_Row));
		}
		
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return "Liste";
		}
		#endregion
	}
}
