using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views
{
	/// <summary>
	/// Base class for all view item classes.
	/// </summary>
	public abstract class ViewItem : IViewItem, IXmlSerializable, IDisposable
	{
		private IView m_View;

		public abstract System.Collections.Generic.IEnumerable<IViewItem> Children { get; }

		public abstract object GetDataSource();

		/// <summary>
		/// When overridden by a class, finds the source item (located within this object or a subordinate object) for the specified column.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>The SourceItem object that 'serves' the column specified by <paramref name="columnName"/>.</returns>
		public abstract SourceItem FindSourceItemForColumn(string columnName);

		protected ViewItem()
		{
			// Each item gets a unique default name. ReadXml keeps it when the Name attribute is
			// absent.
			Name = Guid.NewGuid().ToString();
		}

		#region IViewItem Members

		public IView View
		{
			get { return m_View; }
			set
			{
				// Assigning the same view again returns early, so children are not walked again.
				if (m_View == value)
				{
					return;
				}

				m_View = value;
				// A new view is pushed to every child, and each child passes it down to its own
				// children.
				SetView(value);
			}
		}

		private void SetView(IView view)
		{
			foreach (IViewItem item in this.Children)
			{
				item.View = view;
			}
		}

		public string Name { get; set; }

		public IViewItem Parent { get; set; }

		public IDataSource GetIDataSource()
		{
			return ViewHelper.ToIDataSource(GetDataSource());
		}

		public virtual void Reset()
		{
			foreach (var item in this.Children)
			{
				item.Reset();
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);

			this.Name = xr.GetAttribute("Name", this.Name);

			xr.ReadElements();
		}

		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);

			xw.WriteAttributeString("Name", this.Name);
		}

		#endregion  // IXmlSerializable

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public virtual void Dispose()
		{
			// The view is cleared first, which also clears it through the whole child tree, before
			// the children are disposed.
			this.View = null;

			foreach (var item in this.Children)
			{
				item.Dispose();
			}
		}
	}
}
