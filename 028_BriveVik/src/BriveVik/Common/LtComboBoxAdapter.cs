/*
 * Wraps a ComboBox so callers work with typed values instead of display entries. Each value is
 * stored with its text in an LtComboEntry, and lookups compare the stored tag with object.Equals.
 * Items, RemoveItem and ContainsItem cast every item to LtComboEntry, so the box is expected to
 * hold only such entries.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common
{
	public class LtComboBoxAdapter<T>
	{ 
		private ComboBox m_cb;
		public LtComboBoxAdapter(ComboBox cb)
		{
			m_cb = cb;
		}
		public int AddItem(T obj, string s)
		{
			LtComboEntry entry = new LtComboEntry(obj, s);
			return m_cb.Items.Add(entry);
		}
		public int InsertItem(T obj, int index, string s)
		{
			LtComboEntry entry = new LtComboEntry(obj, s);
			m_cb.Items.Insert(index, entry);
			return index;
		}

		public void ClearItems()
		{
			m_cb.Items.Clear();
		}
		/// <summary>
		/// Removes only the first matching entry; with no match the list stays unchanged.
		/// </summary>
		public void RemoveItem(T obj)
		{
			for (int i = 0; i < m_cb.Items.Count; i++)
			{
				LtComboEntry entry = (LtComboEntry)m_cb.Items[i];
				if (Equals(entry.m_Tag, obj))
				{
					m_cb.Items.RemoveAt(i);
					return;
				}
			}
		}
		public bool ContainsItem(T obj)
		{
			for (int i = 0; i < m_cb.Items.Count; i++)
			{
				LtComboEntry entry = (LtComboEntry)m_cb.Items[i];
				if (Equals(entry.m_Tag, obj))
				{
					return true;
				}
			}
			return false;
		}

		public List<T> Items
		{
			get
			{
				var res = new List<T>();
				foreach (LtComboEntry entry in m_cb.Items)
				{
					res.Add((T)entry.m_Tag);
				}
				return res;
			}
		}
		public T SelectedItem
		{
			get
			{
				if (!(m_cb.SelectedItem is LtComboEntry entry))
					return default(T);
				return (T)entry.m_Tag;
			}
			set
			{
				// The loop scans all entries and does not stop at a match, so with duplicate
				// values the last match ends up selected; with no match the selection stays as it
				// was.
				for (int i = 0; i < m_cb.Items.Count; i++)
				{
					if (m_cb.Items[i] is LtComboEntry entry && Equals(entry.m_Tag, value))
					{
						m_cb.SelectedIndex = i;
					}
				}
			}
		}
	}
}
