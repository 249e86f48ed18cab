/*
 * Builds one ListElementFilter around its own key list; CreateFilter returns that same instance
 * every time, and AddKey and Clear change the list it shares, so they affect filters already
 * handed out.
 */
using System;
using System.Collections;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung
{
	/// <summary>
	/// Erzeugt einen ListElementFilter
	/// </summary>
	public class ListElementFilterFactory : IFilterFactory
	{
		private ArrayList m_al;
		private ListElementFilter m_elementFilter;

		public ListElementFilterFactory(Type tKeyType)
		{
			m_al = new ArrayList();
			m_elementFilter = new ListElementFilter(m_al, tKeyType);
		}

		public void Clear()
		{
			m_al.Clear();
		}

		public void AddKey(object key)
		{
			m_al.Add(key);
		}

		#region Implementation of IFilterFactory

		public IFilter CreateFilter()
		{
			return m_elementFilter;
		}

		#endregion

	}
}
