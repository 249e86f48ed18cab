/*
 * Filters elements by key: holds a sorted list of keys of type Typ and answers Contains by binary
 * search. It merges filters by join, intersection or exclusion, and saves the keys as one
 * semicolon-separated XML element.
 */
using System;
using System.Xml;
using System.Collections;
using System.Text;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.Xml;
using BriveVik.Maps;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung
{
	/// <summary>
	/// Summary description for ListElementFilter.
	/// </summary>
	public class ListElementFilter : IFilter, System.Xml.Serialization.IXmlSerializable
	{
		public Type Typ;
		
		/// <summary>
		/// Kept sorted by the constructor and Add because Contains and Subtract rely on
		/// BinarySearch.
		/// </summary>
		private ArrayList m_list = new ArrayList();

		public ListElementFilter(ArrayList al, Type t)
		{
			m_list = al;
			this.Typ = t;
			m_list.Sort();
		}

		public ListElementFilter()
		{
			
		}

		#region Implementation of IFilter

		protected internal ArrayList GetInternalList()
		{
			return m_list;
		}

		/// <summary>
		/// Combines in place rather than building a new filter: Join adds alt's keys into neu and
		/// returns neu, while Intersect and Exclude shrink alt and return it. With alt null or any
		/// other op, neu is returned; None yields null.
		/// </summary>
		public static ListElementFilter CombineFilter(ListElementFilter alt, ListElementFilter neu, MaskAlterOp alterOp)
		{
			if (alterOp == MaskAlterOp.None) return null;
			if (alterOp == MaskAlterOp.Join && alt != null)
			{
				neu.Add(alt);
			}
			else 
			{
				if (alterOp == MaskAlterOp.Intersect && alt != null)
				{
					// Intersect in three steps: lef starts as a copy of alt, Subtract(neu) cuts it
					// down, then alt.Subtract(lef) leaves alt holding only keys also found in neu.
					ListElementFilter lef = new ListElementFilter(new ArrayList(), alt.Typ);
					lef.Add(alt);
					lef.Subtract(neu);
					alt.Subtract(lef);
					return alt;
				}
				else
					if (alterOp == MaskAlterOp.Exclude && alt != null)
				{
					alt.Subtract(neu);
					return alt;
				}
			}
			return neu;
		}

		public void Add(ListElementFilter lef)
		{
			m_list.AddRange(lef.m_list);
			m_list.Sort();
		}

		/// <summary>
		/// Removes the keys that also occur in lef. Going
		/// backwards means RemoveAt does not shift items that are still to be checked.
		/// </summary>
		public void Subtract(ListElementFilter lef)
		{
			var otherList = lef.m_list;

			for(var i = this.m_list.Count - 1 ; i >= 0 ; i--) {
				if (otherList.BinarySearch(this.m_list[i]) >= 0)
				{
					this.m_list.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// A null list lets every key pass; otherwise the key is converted to Typ first so it
		/// compares against stored values of the same type.
		/// </summary>
		public bool Contains(object key)
		{
			if (m_list == null) return true;
			object o = System.Convert.ChangeType(key, Typ);
			return m_list.BinarySearch(o) >= 0;
		}
		#endregion
		#region Implementation of IXmlSerializable
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		private void ReadList(System.Xml.XmlReader reader)
		{
            string s = reader.ReadString();
			string[] sa = s.Split(';');
			// WriteXml ends every key with ';', so the split leaves an empty last piece that is
			// skipped: "3;7;" gives "3", "7", "" and reads two keys.
			for(int i =0 ; i < sa.Length - 1; ++i)
			{
				m_list.Add(Convert.ChangeType(sa[i], Typ));
			}
			reader.ReadEndElement();
		}

	    public void ReadXml(System.Xml.XmlReader reader)
	    {
	        LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
	        // Typ is read first because ReadList converts each key to it.
	        Typ = readerHelper.GetAttribute("Typ", Typ);
	        m_list = new ArrayList();

	        readerHelper.AddCustomHandler("List", ReadList);
	        readerHelper.ReadElements();
	    }

	    public void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
			writerHelper.WriteAttributeString("Count", m_list.Count);
			writerHelper.WriteAttributeString("Typ", Typ);

			StringBuilder sb = new StringBuilder(m_list.Count * 10);
			for(int i=0 ; i < m_list.Count; ++i)
			{
				sb.Append(m_list[i].ToString());
				sb.Append(";");
			}

			writer.WriteElementString("List", sb.ToString());

		}
		#endregion
	}
}
