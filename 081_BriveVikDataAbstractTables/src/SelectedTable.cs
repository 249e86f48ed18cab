#region Using Directives
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Data.List;
using BriveVik.Data.Common;
using BriveVik.Data.Internals;
#endregion


namespace BriveVik.Data.AbstractTables
{

	/// <summary>
	/// Allows to reduce the column-set of an IDataTable.
	/// </summary>
	public class SelectedTable:
		IDataTable,
		IExtendedListChanged

	{

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the SelectedTable class.
		/// </summary>
		public SelectedTable()
		{
			// Adding and replacing a name reports only that column as changed; removal shifts
			// later positions and is handled as a full reset instead.
			m_columnNames.ItemAdded+=new ItemEventHandler(m_columnNames_Changed);
			m_columnNames.ItemChanged+=new ItemEventHandler(m_columnNames_Changed);
			m_columnNames.ItemRemoved+=new ItemEventHandler(m_columnNames_ItemRemoved);

			// Caption renames raise a full change, since they alter the Columns collection built
			// from them.
			m_columnCaptionRenaming.ItemChanged+=new DictionaryItemEventHandler<int>(m_columnCaptionRenaming_ItemChanged);
		}

		/// <summary>
		/// DIspose-Version.
		/// </summary>
		public virtual void Dispose()
		{
			//this will clear all handlers that
			//have been attached to the old table:
			Table=null;

			//disconnect the bound list if there is one:
			if (m_DataTableBoundList!=null)
			{
				//dispose it:
				m_DataTableBoundList.Dispose();
				// Table is set to null before this step so the unsubscribe from the old table
				// happens while events are still wired.
				m_DataTableBoundList=null;
			}

			//remove reference:
			Changed=null;
			ExtendedListChanged=null;
		}

		//this gets fired if a column is removed by some
		//method.
		private void m_columnNames_ItemRemoved(object sender, int nItem)
		{
			// Both caches depend on the name list and must be rebuilt on next access.
			m_dcc=null;
			m_columnIteration=null;

			//removed columns will cause some trouble, therefore
			//a reset-job has to be done:
			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}



		//this one is called whenever the underlying column-collection changes:
		private void m_columnNames_Changed(object sender, int nItem)
		{

			//null out column collection:
			m_dcc=null;
			// Cleared before raising so handlers that read Columns or cells during the event
			// already see the new column set.
			m_columnIteration=null;

			//create list:
			List<int> alChangedCols=new List<int>();

			//we might have changed column 1:
			alChangedCols.Add(nItem);

			//create new event args:
			AbstractDataTableChangedEventArgsBuilder args=new AbstractDataTableChangedEventArgsBuilder(null,alChangedCols);

			//call:
			RaiseChanged(args);
		}



		/// <summary>
		/// Initializes a new instance of the SelectedTable class.
		/// </summary>
		/// <param name="dt">The table to selectively host.</param>
		/// <param name="columnNames">The column-names to host initially.</param>
		public SelectedTable(IDataTable dt, IEnumerable<string> columnNames):this()
		{
			//connect table:
			this.Table=dt;

			//copy initial column iteration:
			IEnumerator<string> enumerator=columnNames.GetEnumerator();

			//clear current column holder
			ColumnNames.Clear();

			//move through and add:
			while (enumerator.MoveNext())
				ColumnNames.Add(enumerator.Current);
		}

		#endregion



		#region distinctness helpers

		/// <summary>
		/// Stats if this object is equal to another instance.
		/// </summary>
		/// <param name="obj">The objecz to compare to.</param>
		/// <returns>True if the objects are equal.</returns>
		public override bool Equals(object obj)
		{
			// Two tables are equal when they wrap an equal base table and have equal name
			// collections; a table without a base table equals only itself.
			if (object.ReferenceEquals(this, obj))
				return true;
			
			SelectedTable other=obj as SelectedTable;
			if ((Table==null)||(other==null))
				return false;

			if (!Table.Equals(other.Table))
				return false;

			if(!(ColumnNames.Equals(other.ColumnNames)))
				return false;

			return true;
		}

		/// <summary>
		/// Gets a hashcode for selection.
		/// </summary>
		/// <returns>A hashcode.</returns>
		public override int GetHashCode()
		{
			// Uses the same parts as Equals so equal instances hash alike; a missing table hashes
			// to 0.
			if ((Table==null)||(this.ColumnNames==null))
				return 0;
			
			return Table.GetHashCode()^ColumnNames.GetHashCode();
		}
		#endregion



		#region ColumnName-List
		/// <summary>
		/// Positions in this list are the column ordinals of this table; the caption renaming
		/// dictionary is keyed by the same positions.
		/// </summary>
		NotifyingCollection<string> m_columnNames=new NotifyingCollection<string>();

		/// <summary>
		/// The NotifyingCollection-Instance
		/// maintaining Column-Names.
		/// </summary>
		public NotifyingCollection<string> ColumnNames{get{return m_columnNames;}}
		#endregion


		#region Table

		//var:
		private IDataTable m_dt;

		//buffered mapping to the base table's columns:
		private List<int> m_columnIteration;

		//buffered column collection:
		private DataColumnCollection m_dcc;

		/// <summary>
		/// Gets/sets the base table.
		/// </summary>
		public IDataTable Table
		{
			get{	return m_dt;}
			set
			{
				//if same table is selected as table, nothing
				//is to be done here:
				if (object.Equals(m_dt, value)) 
					return;


				//if we are connected to another table, disconnect
				if (m_dt!=null)
					m_dt.Changed-=new AbstractDataTableChangedEventHandler(m_dt_Changed);

				//disconnect inner
				DisconnectToExtendedListChanged(m_dt as IExtendedListChanged);


				//copy reference:
				m_dt=value;




				//connect table
				if (m_dt!=null)
				{
					// The name is copied once on connect; later changes of the base table's name
					// are not followed, and TableName can be set freely afterwards.
					m_dt.Changed+=new AbstractDataTableChangedEventHandler(m_dt_Changed);

					//init table-name:
					m_tableName=m_dt.TableName;
				}

				//connect inner
				ConnectToExtendedListChanged(m_dt as IExtendedListChanged);


				//reset column holder:
				m_dcc=null;
				// Any new base table invalidates both caches, and listeners get AllChanged.
				m_columnIteration=null;


				//raise:
				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		//this one is attached to the Changed-event of the
		//internal table.
		private void m_dt_Changed(object sender, AbstractDataTableChangedEventArgs e)
		{
			//reset column holder:
			m_dcc=null;
			// Base changes may alter column types or ordinals, so the caches are always dropped,
			// even for row-only changes.
			m_columnIteration=null;

			//check for ChangedCols:
			if (e.ChangedCols!=null)
			{
				//the ChangedCols may be cols that are not on the ColumnIteration-
				//list!
				List<int> alChangedCols=new List<int>();

				// Base ordinals are translated into positions in this table. Example: names [B, A]
				// over a base with A at 0 and B at 1, and base column 0 changed, give changed
				// position 1. Changes to columns not selected raise nothing.
				for (int i=0;i<ColumnNames.Count;i++)
				{
					//get column from original table:
					DataColumn dc=m_dt.Columns[ColumnNames[i]];

					//check for included in list:
					int nInArray=dc==null?-1:dc.Ordinal;

					//it is included if its base column was changed:
					if (e.ChangedCols.Contains(nInArray))
						alChangedCols.Add(i);
				}

				//check for zero-items:
				if( alChangedCols.Count==0)
					return;

				//create new event args:
				AbstractDataTableChangedEventArgsBuilder argsToPass=new AbstractDataTableChangedEventArgsBuilder(e.ChangedRows,alChangedCols);

				//publish all changes:
				RaiseChanged(argsToPass);

				//quit here:
				return;
			}//if changes don't tell us which cols have been affected...


			//we didnt arrive here, so we are informed only of row-changes; it is not
			//neccessary to re-setup column-informations so we can pass the call.
			RaiseChanged(e);
		}
		#endregion







		#region IDataTable Members

		/// <summary>
		/// Gets column informations.
		/// </summary>
		public DataColumnCollection Columns
		{
			get
			{
				//use buffered:
				if (m_dcc!=null)
					return m_dcc;


				//error-case:
				if (this.Table==null)
				{
					//return empty collection:
					return EmptyDataColumnCollection.EmptyCollection;
				}

				//create a empty table that we use to gain
				//access to a ColumnCollectionImplementation:
				DataTable dt=new DataTable();

				//add columns:
				if (m_dt!=null)
				{
					// Builds a detached DataTable only to obtain a DataColumnCollection; the
					// result is cached until names, renames or the base table change.
					for (int i=0;i<m_columnNames.Count;i++)
					{
						//every position gets a column, so unnamed entries stay aligned with ColumnIteration:
						{
							//gain name:
							string strName=m_columnNames[i];
							if (strName==null) strName="Column_"+i;

							// Duplicate names are made unique by appending a counter: a second "X"
							// becomes "X0", a third "X1".
							int nStep=0;
							while(dt.Columns.Contains(strName))
								strName=string.Format(m_columnNames[i]+"{0}",nStep++);

							//gain some values:
							bool bNull=(m_columnNames[i]==null)||(!(m_dt.Columns.Contains(m_columnNames[i])));
							// Names missing in the base table still get a column typed Double with
							// an empty caption, so positions stay aligned with ColumnIteration.
							Type type=bNull?typeof(Double):m_dt.Columns[m_columnNames[i]].DataType;

							//add column:
							DataColumn dc=dt.Columns.Add(strName,type);
							dc.Caption=bNull?(string.Empty):m_dt.Columns[m_columnNames[i]].Caption;

							//check for redefined name:
							string strRedefined=null;
							if (m_columnCaptionRenaming.Count>0)
							{
								// Renaming keys are positions in ColumnNames, not base ordinals.
								if (m_columnCaptionRenaming.TryGetValue(i, out strRedefined))
									dc.Caption=strRedefined;
							}

							//copy properties:
							if (!bNull)
								PropertyCollectionCopier.CopyProperties(dc.ExtendedProperties, m_dt.Columns[m_columnNames[i]].ExtendedProperties);
						}//for each position

					}//for all columns
				}//if table connected
					

				//pass through call:
				m_dcc=dt.Columns;


				//return
				return m_dcc;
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
				if (m_dt==null)
					return 0;

				return m_dt.RowCount;
			}
		}


		/// <summary>
		/// Returns the value which was calculated for the specified row.
		/// </summary>
		/// <param name="r">Zero-based index of row</param>
		/// <returns>The value for the specified row</returns>
		public int GetRowHash(int r)
		{
			if (m_dt==null)
				return 0;

			return m_dt.GetRowHash(r);
		}


		/// <summary>
		/// Maintains the mapping between the columns
		/// in this table and the original table:
		/// </summary>
		protected List<int> ColumnIteration
		{
			// Maps each position in ColumnNames to a base ordinal, with -1 for names absent from
			// the base table. Example: names [C, Missing] over a base with C at 2 give [2, -1].
			get
			{
				//use buffer:
				if (m_columnIteration!=null)
					return m_columnIteration;



				//create new placeholder list:
				if ((m_columnNames==null) || (m_dt==null))
					return new List<int>();

				//create result:
				m_columnIteration=new List<int>(m_columnNames.Count);

				//iterate:
				for (int i=0;i<m_columnNames.Count;i++)
				{
					//get the column from our table:						
					string strBaseColName=m_columnNames[i];

					//check if the column in not existant in
					//original table:
					if (
						(strBaseColName==null)||
						(!(m_dt.Columns.Contains(m_columnNames[i])))
						)
						m_columnIteration.Add(-1);
					else
						m_columnIteration.Add(m_dt.Columns[m_columnNames[i]].Ordinal);
				}//for this table

				//return
				return m_columnIteration;

			}//get
		}



		/// <summary>
		/// Returns the Column from the base table that corresponds
		/// to a selected column in this table.
		/// </summary>
		/// <param name="selectedColumnName">Column-Name in this table to look for it`s source column</param>
		/// <returns>Column in base table containing values for selected column</returns>
		public DataColumn GetBaseColumn(string selectedColumnName)
		{
			//gain column:
			DataColumn dc=Columns[selectedColumnName];

			//gain index in selected list:
			int nColIndex=dc==null?-1:ColumnIteration[dc.Ordinal];

			//check for missing index:
			if (nColIndex<0)
				return null;


			//return the corresponding column from base table:
			return Table.Columns[nColIndex];
		}



		/// <summary>
		/// Access to cells by index.
		/// </summary>
		public object this[int r, int c]
		{
			get
			{
				//look for our column-iteration,
				//if we got one mapping
				int nInTable=ColumnIteration[c];
				// Unmapped columns yield null or DBNull.Value depending on ConvertDBNull, matching
				// what mapped cells of the base table would give for empty values.
				if (nInTable>=0)
					return m_dt[r,nInTable];

				if (!ConvertDBNull)
					return System.DBNull.Value;
				
				//passback null:
				return null;
			}
		}

		/// <summary>
		/// Access to cells by column-name.
		/// </summary>
		public object this[int r, string c]
		{
			// Name access goes straight to the base table, so names are the base table's names,
			// not the deduplicated names of Columns.
			get{return m_dt[r,c];}
		}





		//var:
		private string m_tableName;

		/// <summary>
		/// Gets/Sets the name of the source table if present.
		/// </summary>
		public string TableName
		{
			get{
				return m_tableName;
			}
			set
			{
				m_tableName=value;
			}
		}

		/// <summary>
		/// Gets/sets if DBNull should be converted to null-reference.
		/// </summary>
		public bool ConvertDBNull
		{
			get
			{
				// Without a base table the default is true, so unmapped cells read as null.
				if (m_dt==null)//default
					return true;
				
				//use intern
				return m_dt.ConvertDBNull;
			}
			set
			{
				m_dt.ConvertDBNull=value;
			}
		}


		/// <summary>
		/// Not supported.
		/// </summary>
		public DataColumn[] PrimaryKey
		{
			get
			{
				throw new System.NotSupportedException();
			}
		}



		/// <summary>
		/// Passes through the call to the inner table.
		/// </summary>
		public PropertyCollection ExtendedProperties
		{
			get
			{
				if (m_dt==null)
					return new PropertyCollection();
				return m_dt.ExtendedProperties;
			}
		}





		#region batching
		int nEditMode=0;
		bool bChangeOccured=false;

		/// <summary>
		/// Starts the editing-mode. In edit-mode
		/// Changed-events will be delayed / buffered
		/// till the editing-mode will be ended.
		/// </summary>
		public void BeginInit()
		{
			nEditMode++;
			// Resets the pending flag only when the outermost edit begins, so changes noted in an
			// outer edit before a nested BeginInit are still reported by the outer EndInit.
			if (nEditMode==1)
				bChangeOccured=false;
		}


		/// <summary>
		/// Ends previously begun edit-mode. Changes-events will be reenabled 
		/// and build-up events will be thrown.
		/// </summary>
		/// <param name="bThrowPendingChanges">True if no edit-mode is active after calling this function, the Changed-event will be fired causes by changes in edit-mode.</param>
		public void EndInit(bool bThrowPendingChanges)
		{
			// Pending changes are raised or discarded only when the outermost EndInit closes the
			// edit mode.
			nEditMode--;
			if ((nEditMode==0) && bChangeOccured)
			{

				if (bThrowPendingChanges)
					RaiseChanged(m_occuredChanges);

				m_occuredChanges=AbstractDataTableChangedEventArgs.NothingChanged;
				bChangeOccured=false;
			}
		}
		#endregion

		/// <summary>
		/// Starts as AllChanged, so the first batch after construction always reports a full
		/// change; after each flush it restarts from NothingChanged.
		/// </summary>
		AbstractDataTableChangedEventArgs m_occuredChanges = AbstractDataTableChangedEventArgs.AllChanged;

		/// <summary>
		/// Will occur whenever the whole table or rows / columns are changed.
		/// </summary>
		public event AbstractDataTableChangedEventHandler Changed;


		/// <summary>
		/// Dies feuert ein Changed-Event ->don't mess!
		/// </summary>
		protected void RaiseChanged(AbstractDataTableChangedEventArgs args)
		{
			//inform if no edit-mode
			if ( (nEditMode==0) && (this.Changed!=null) )
				this.Changed(this,args);

			//store for later:
			if (nEditMode>0)
			{
				bChangeOccured=true;

				// Changes raised during edit mode are merged with + into one argument set that
				// EndInit raises.
				m_occuredChanges+=args;
			}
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
		/// Gets a value indicating whther this object contains
		/// a collection of lists.
		/// </summary>
		public bool ContainsListCollection
		{
			get {return false;}
		}

		/// <summary>
		/// When overridden by descendents, gets th IList wich
		/// contains this List-collection, or returns null
		/// if the object doesnt contains a collection of itemlists.
		/// </summary>
		public virtual IList GetList()
		{
			//create on demand:
			if (m_DataTableBoundList==null)
				m_DataTableBoundList=new DataTableBoundList(this);

			//pass back;
			return m_DataTableBoundList;
		}
		#endregion



		//col-names with changed names
		NotifyingDictionary<int, string> m_columnCaptionRenaming=new NotifyingDictionary<int, string>();

		/// <summary>
		/// Gets the Collection mapping column-indices
		/// to new names (retrieved through Columns-collection).
		/// </summary>
		public NotifyingDictionary<int, string> ColumnCaptionRenaming{get{return m_columnCaptionRenaming;}}


		private void m_columnCaptionRenaming_ItemChanged(object sender, int key)
		{
			//captions are part of the buffered column collection:
			m_dcc=null;

			//raise:
			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}



		#region IExtendedListChanged implementation

		/// <summary>
		/// Connects to a list-instance if it is a DataSource.
		/// </summary>
		protected void ConnectToExtendedListChanged(IExtendedListChanged innerList)
		{
			//connect
			if (innerList==null) 
				return;


			//subscribe to event:
			innerList.ExtendedListChanged+=new EventHandler<ExtendedListChangedEventArgs>(innerList_ExtendedListChanged);
		}


		/// <summary>
		/// Disconnects from a list-instance if it is a DataSource.
		/// </summary>
		protected void DisconnectToExtendedListChanged(IExtendedListChanged innerList)
		{
			//disconnect
			if (innerList==null) 
				return;


			//unsubscribe from event:
			innerList.ExtendedListChanged-=new EventHandler<ExtendedListChangedEventArgs>(innerList_ExtendedListChanged);
		}


		/// <summary>
		/// This will be fired by a connected list of valid type;
		/// batch-update notes are passed on through
		/// this source-provider.
		/// </summary>
		protected void innerList_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
		{
			//check for batch-update-notes:
			if (e.ExtendedListChangedType==ExtendedListChangedType.BeginDataBatchUpdate)
				this.BeginDataBatchUpdate();

			//check for batch-update-notes:
			if (e.ExtendedListChangedType==ExtendedListChangedType.EndDataBatchUpdate)
				this.EndDataBatchUpdate();
		}





		/// <summary>
		/// Nesting depth of batch updates; only the outermost Begin and End are forwarded to
		/// ExtendedListChanged listeners.
		/// </summary>
		private int m_nBatchUpdateCount;






		/// <summary>
		/// Will occur whenever the underlying list or any item in the list fires a ExtendedListChanged-Event.
		/// </summary>
		public event EventHandler<ExtendedListChangedEventArgs> ExtendedListChanged;


		/// <summary>
		/// Gets a value indicating whether the batch-update mode
		/// is currently enabled.
		/// </summary>
		public bool DataBatchUpdateRunning
		{
			get{return m_nBatchUpdateCount>0;}
		}


		/// <summary>
		/// Raises the ExtendedListChanged-Event. ->don't mess!
		/// </summary>
		protected void FireExtendedListChanged(ExtendedListChangedEventArgs e)
		{
			//inform:
			if (this.ExtendedListChanged!=null)
				this.ExtendedListChanged(this,e);
		}

		/// <summary>
		/// Starts batch-update-mode, in this more all local
		/// ExtendedListChanged-Event handlers will be called, but
		/// for an underlying instance, only one start-event will
		/// be send till all end-events were submitted.
		/// </summary>
		public void BeginDataBatchUpdate()
		{
			// Example: two nested Begin calls fire one BeginDataBatchUpdate; the End event fires
			// only when the second End brings the count back to 0.
			if (this.DataBatchUpdateRunning==false)
				FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginDataBatchUpdate));


			m_nBatchUpdateCount++;
		}

		/// <summary>
		/// End batch-update-mode, in this more all local
		/// ExtendedListChanged-Event handlers will be called, but
		/// for an underlying instance, only one start-event will
		/// be send till all end-events were submitted.
		/// </summary>
		public void EndDataBatchUpdate()
		{
			// An End without a matching Begin drives the count below zero; DataBatchUpdateRunning
			// then reads false and End is fired again.
			m_nBatchUpdateCount--;

			if (this.DataBatchUpdateRunning==false)
				FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.EndDataBatchUpdate));
		}











		#endregion
	}
}
