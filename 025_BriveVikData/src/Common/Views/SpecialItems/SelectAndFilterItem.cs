/*
 * Wraps one base view item and exposes only the base columns named in SelectedColumns, with
 * FilterExpression applied. GetIDataSource rebuilds the columns of a single reused DataSource on
 * every call and points it at a new inner source only when the base source has changed. Callers
 * therefore get the same instance back until Dispose replaces it. The selection and the filter
 * round-trip through XML as a string-list element and an attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views.SpecialItems
{
	public class SelectAndFilterItem : IViewItem, IXmlSerializable, IDisposable
	{
		private IViewItem m_baseItem;
		private IEnumerable<string> m_selectedColumns;
		private string m_filterExpr;
		/// <summary>
		/// Shared across calls, so a data source returned earlier is changed by later rebuilds.
		/// </summary>
		private DataSource m_ds = new DataSource();

		public SelectAndFilterItem()
		{
		}

		public SelectAndFilterItem(IViewItem baseItem)
		{
			this.BaseItem = baseItem;
		}

		#region IViewItem Members

		public string Name { get; set; }

		public IView View { get; set; }

		public IViewItem Parent { get; set; }

		#endregion

		public IViewItem BaseItem 
		{
			get 
			{ 
				return m_baseItem; 
			}
			set 
			{
				m_baseItem = value; 
			}
		}

		public IEnumerable<string> SelectedColumns
		{
			get
			{
				return m_selectedColumns;
			}
			set
			{
				m_selectedColumns = value;
				Reset();
			}
		}

		public string FilterExpression 
		{
			get
			{
				return m_filterExpr;
			}
			set
			{
				m_filterExpr = value;
				Reset();
			}
		}

		#region IViewItem Members

		/// <summary>
		/// Yields at most one child, the base item. It yields nothing when BaseItem is null.
		/// </summary>
		public IEnumerable<IViewItem> Children
		{
			get
			{
				{
					if (this.BaseItem != null)
					{
						yield return BaseItem;
					}
				}
			}
		}

		public object GetDataSource()
		{
			return GetIDataSource();
		}

		/// <summary>
		/// Throws InvalidOperationException unless both BaseItem and SelectedColumns are set.
		/// Returns null if the base source is not a DataSourceBase.
		/// </summary>
		public IDataSource GetIDataSource()
		{
			if (this.BaseItem == null)
			{
				throw new InvalidOperationException("BaseItem == null");
			}

			if (this.SelectedColumns == null)
			{
				throw new InvalidOperationException("SelectedColumns == null");
			}

			DataSourceBase innerDataSource = this.BaseItem.GetIDataSource() as DataSourceBase;

			if (innerDataSource == null)
			{
				return null;
			}

			// Clearing first keeps columns from a previous call from piling up.
			m_ds.Columns.Clear();
			if (m_ds.InnerDataSource != innerDataSource)
			{
				// Stel de datasource in, omdat anders de kolommen niet in de datasource worden gezet
				m_ds.SetDataSource(innerDataSource); 
			}

			// Output keeps the base column order, and selected names missing from the base are
			// skipped. For example, base columns A, B, C with selection {C, A, X} give A, C.
			foreach (Column sourceColumn in innerDataSource.Columns)
			{
				if (SelectedColumns.Contains(sourceColumn.Name))
				{
					Column newColumn = new Column(sourceColumn);
					newColumn.Name = sourceColumn.Name;
					newColumn.Caption = sourceColumn.Caption;
					m_ds.Columns.Add(newColumn);
				}
			}

			m_ds.FilterExpression = this.FilterExpression;

			return m_ds;
		}

		public void Reset()
		{
		}

		#endregion

		/// <summary>
		/// Throws NullReferenceException when BaseItem is null.
		/// </summary>
		public SourceItem FindSourceItemForColumn(string columnName)
		{
			return this.BaseItem.FindSourceItemForColumn(columnName);
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);

			// The current filter is the default when the attribute is absent.
			this.FilterExpression = xr.GetAttribute("FilterExpression", FilterExpression);

			NotifyingStringCollection list = new NotifyingStringCollection();
			// Both element names fill the same list, so if both appear their names are merged.
			xr.AddCustomHandler("DistinctColumns", list.ReadXml);
			xr.AddCustomHandler("SelectedColumns", list.ReadXml);
			
			xr.ReadElements();

			// An empty list becomes null, so GetIDataSource throws until columns are set.
			this.SelectedColumns = list.Count > 0 ? list : null;
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);

			xw.WriteAttributeString("FilterExpression", this.FilterExpression);
			xw.WriteBaseClass();

			// A null selection writes no element, which ReadXml reads back as null.
			if (this.SelectedColumns != null)
			{
				NotifyingStringCollection ncol = new NotifyingStringCollection();
				ncol.AddRange(SelectedColumns);
				xw.Write("SelectedColumns", ncol);
			}
		}


		#endregion


		public void Dispose()
		{
			m_ds.Dispose();
			m_ds = new DataSource();
		}
	}
}
