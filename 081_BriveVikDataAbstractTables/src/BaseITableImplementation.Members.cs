using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Data.List;

namespace BriveVik.Data.AbstractTables
{
	/// <summary>
	/// The IDataTable members the derived tables share: the DBNull and string handling switches, the
	/// Changed event, the bound list for data binding, and the (empty) XML form.
	/// </summary>
	public abstract partial class BaseITableImplementation
	{
		/// <summary>
		/// Counters rather than flags, like m_nEditMode: AlterDbValue trims strings while
		/// m_nDeleteWhiteSpacesFromStrings is not 0, and turns empty strings into DBNull while
		/// m_nConvertEmptyStringsToDBNull is not 0.
		/// </summary>
		protected int m_nDeleteWhiteSpacesFromStrings;
		protected int m_nConvertEmptyStringsToDBNull;

		/// <summary>
		/// Whether the indexers hand out DBNull (true) or null for empty cells.
		/// </summary>
		public virtual bool ConvertDBNull { get; set; }

		public event AbstractDataTableChangedEventHandler Changed;

		protected virtual void OnChanged(AbstractDataTableChangedEventArgs args)
		{
			AbstractDataTableChangedEventHandler handler = Changed;
			if (handler != null)
				handler(this, args);
		}

		#region IListSource Members

		/// <summary>
		/// The bound list created on demand by GetList.
		/// </summary>
		protected DataTableBoundList m_DataTableBoundList;

		public virtual bool ContainsListCollection
		{
			get { return false; }
		}

		/// <summary>
		/// The bound list is created once and reused, so all binders share one list for this table.
		/// </summary>
		public virtual IList GetList()
		{
			if (m_DataTableBoundList == null)
				m_DataTableBoundList = new DataTableBoundList(this);
			return m_DataTableBoundList;
		}

		#endregion

		#region IXmlSerializable Members

		public virtual XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
		}

		public virtual void WriteXml(XmlWriter writer)
		{
		}

		#endregion
	}
}
