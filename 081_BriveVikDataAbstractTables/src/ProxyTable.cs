#region Using Directives
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using BriveVik.Data.List;
#endregion


namespace BriveVik.Data.AbstractTables
{

	/// <summary>
	/// Allows to proxy some table, allows renaming
	/// of the table.
	/// </summary>
	public class ProxyTable:
		IDataTable
	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ProxyTable class.
		/// </summary>
		public ProxyTable():this(null){}

		/// <summary>
		/// Initializes a new instance of the ProxyTable class.
		/// </summary>
		/// <param name="dt">The base table to host.</param>
		public ProxyTable(IDataTable dt)
		{			
			// A null table is allowed here; any data access then throws until Table is set.
			Table=dt;
		}
		#endregion


		#region Table member

		//var:
		private IDataTable m_baseTable;

		/// <summary>
		/// Gets/sets the base table.
		/// </summary>
		public IDataTable Table
		{
			get{return m_baseTable;}
			// Swapping the table moves the handlers but does not raise Changed, so listeners
			// of this proxy hear nothing about the swap itself.
			set{MoveHandlers(m_baseTable,value);m_baseTable=value;}
		}

		//var:
		private AbstractDataTableChangedEventHandler m_changed;

		private void MoveHandlers(IDataTable from, IDataTable to)
		{
			if (m_changed==null)
				return;
			foreach (AbstractDataTableChangedEventHandler h in m_changed.GetInvocationList())
			{
				if (from!=null)
					from.Changed-=h;
				if (to!=null)
					to.Changed+=h;
			}
		}

		/// <summary>
		/// Dies wird aufgerufen, bevor irgend ein 
		/// IData-Zugriff erfolgt. Wird keine Tabelle
		/// gesetzt, wird eine Exception geworfen.
		/// </summary>
		protected void ThrowExcIfNoBaseTable()
		{
			// Guard used before every pass-through so a missing table gives one clear message
			// instead of a NullReferenceException.
			if (m_baseTable==null)
				throw new Exception("Invalid call because no table is set for this proxy-table");
		}


		#endregion




		#region IDataTable members

		/// <summary>
		/// Column informations.
		/// </summary>
		public DataColumnCollection Columns
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable.Columns;
			}
				
		}


		/// <summary>
		/// Passes the call to the base table.
		/// </summary>
		/// <returns>Count of rows</returns>
		public int RowCount
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable.RowCount;
			}
		}


		/// <summary>
		/// Returns the value which was calculated for the specified row.
		/// </summary>
		/// <param name="r">Zero-based index of row</param>
		/// <returns>The value for the specified row</returns>
		public int GetRowHash(int r)
		{
			ThrowExcIfNoBaseTable();
			return m_baseTable.GetRowHash(r);
		}

		/// <summary>
		/// Access to cells by index.
		/// </summary>
		public virtual object this[int r, int c]
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable[r,c];
			}
		}

		/// <summary>
		/// Access to cells by column-name.
		/// </summary>
		public virtual object this[int r, string c]
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable[r,c];
			}
		}



		/// <summary>
		/// Gets the name of the source table if present.
		/// </summary>
		public virtual string TableName
		{
			get{
				ThrowExcIfNoBaseTable();
				return m_baseTable.TableName;
			}
		}

		/// <summary>
		/// Gets/sets if DBNull should be converted to null-reference.
		/// </summary>
		public bool ConvertDBNull
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable.ConvertDBNull;
			}
			set
			{
				ThrowExcIfNoBaseTable();
				m_baseTable.ConvertDBNull=value;
			}
		}


		/// <summary>
		/// Passes through the call to the inner table.
		/// </summary>
		public DataColumn[] PrimaryKey
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable.PrimaryKey;
			}
		}



		/// <summary>
		/// Passes through the call to the inner table.
		/// </summary>
		public PropertyCollection ExtendedProperties
		{
			get
			{
				ThrowExcIfNoBaseTable();
				return m_baseTable.ExtendedProperties;
			}
		}




		/// <summary>
		/// Will occur whenever the whole table or rows / columns are changed.
		/// </summary>
		public event AbstractDataTableChangedEventHandler Changed
		{
			add
			{
				m_changed+=value;
				if (m_baseTable!=null)
					m_baseTable.Changed+=value;
			}
			remove
			{
				m_changed-=value;
				if (m_baseTable!=null)
					m_baseTable.Changed-=value;
			}
		}







		#endregion




		#region IDisposable members

		/// <summary>
		/// Disposes the object
		/// </summary>
		public void Dispose()
		{
			//delete all entries referencing
			//this:
			if (m_DataTableBoundList!=null)
			{
				// The bound list was built on this proxy, so it is disposed and dropped; a later
				// GetList creates a new one.
				m_DataTableBoundList.Dispose();
				m_DataTableBoundList=null;
			}

			//delete event-entries:
			MoveHandlers(m_baseTable,null);
			m_changed=null;
		}
		#endregion


		#region IXmlSerializable Members
		/// <summary>
		/// This method is reserved for future
		/// references and should always
		/// return a null reference
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>Generates an object from its
		/// XML representation.</summary>
		/// <param name="reader">The source
		/// <see cref="System.Xml.XmlReader"/>
		/// stream from which the object is deserialized</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
		}

		/// <summary>Converts an object into
		/// its XML representation.</summary>
		/// <param name="writer">The destination
		/// <see cref="XmlWriter"/>
		/// stream to which the object is serialized.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
		}

		#endregion
		#region IListSource Members

		/// <summary>
		/// The bound list created on demand by GetList.
		/// </summary>
		protected DataTableBoundList m_DataTableBoundList;

		/// <summary>
		/// Override to indicate whether this data source contains 
		/// a collection of lists.
		/// </summary>
		public virtual bool ContainsListCollection
		{
			get {return false;}
		}

		/// <summary>
		/// Override to return a non-null value when your implementation contains 
		/// one collection of data and has a collection of lists.
		/// </summary>
		public virtual IList GetList()
		{
			// The bound list is created once and reused, so all binders share one list for this
			// proxy.
			if (m_DataTableBoundList==null)
				m_DataTableBoundList=new DataTableBoundList(this);

			return m_DataTableBoundList;
		}
		#endregion
	}
}
