/*
 * Presents an inner data source's rows as a bindable list whose visible positions reach inner rows
 * through a chain of reference indexes, sort then filter. A reverse index maps inner rows back and
 * is active only when either of those is. Inner change notifications enter through the OnInner
 * handlers, are translated to outer positions, dirty the indexes and are re-raised as ListChanged
 * and ExtendedListChanged. Counters for initialization, disabled events, value writes and batch
 * updates gate raising and rebuilding, and a Reset raised during Requery is held until its end.
 * Removal needs an open batch update, and leaving the outermost batch commits.
 */
using Resources = BriveVik.Data.Common.Properties.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Data;
using System.Linq.Expressions;
using System.Threading;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Scripting;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Helper;
using BriveVik.Data.Common.Properties;
using BriveVik.Data.Common.Linq;

namespace BriveVik.Data.Common
{
	/// <summary>
	/// Subclasses supply inner data access (InternalCount, InternalRow, CreateRow, row lookups),
	/// the add and remove primitives and the inner-list event handlers. The base keeps the columns,
	/// indexes and counters, and the public list interfaces built on them.
	/// </summary>
	public abstract class DataSourceBase : LTComponent,
		IDataSource,
		IBindingList,
		IList,
		ICollection,
		IEnumerable,
		ITypedList,
		IPrimaryKey,
		IColumnCollection,
		IExtendedBindingList,
		IExtendedListChanged,
		IBindingListView,
		IEnumerable<object>,
		ISupportInitialize,
		IExtendedBindingListHandler,
		IDataSourceFilter,
		IInternalFilterExpression
	{
		/// <summary>
		/// Passed to InterceptListChanged subscribers before the normal ListChanged suppression
		/// rules run. Setting Cancel stops FireListChanged from raising the event, and Initializing
		/// reports whether a BeginInit is still open.
		/// </summary>
		public class InterceptListChangedEventArgs : EventArgs
		{
			public InterceptListChangedEventArgs(ListChangedEventArgs args)
			{
				this.ListChangedEventArgs = args;
			}

			public bool Cancel { get; set; }
			public bool Initializing { get; set; } 
			public ListChangedEventArgs ListChangedEventArgs { get; protected set; }
		}

		protected internal delegate void InterceptListChangedEventHandler(object sender, InterceptListChangedEventArgs e);

		/// <summary>
		/// Checked in FireListChanged before the disabled-events, initialization and reentrancy
		/// gates, so subscribers see events that ListChanged listeners never get; only a Reset held
		/// back during Requery skips it.
		/// </summary>
		protected internal event InterceptListChangedEventHandler InterceptListChanged;

		#region RowCollections

		/// <summary>
		/// Addresses rows by inner index with a lazily cached row count, where -1 marks the cache
		/// as stale. EnsureValid reloads the count from InternalCount and also clears the data
		/// source's m_Dirty flag.
		/// </summary>
		public class InternalRowCollection : System.Collections.ICollection
		{
			protected DataSourceBase m_DataSource;
			protected int RowCount;
			protected bool m_CreationInProgress;

			internal InternalRowCollection(DataSourceBase dataSource)
			{
				m_DataSource = dataSource;
				RowCount = -1;
			}

			public void Invalidate()
			{
				RowCount = -1;
			}

			protected void EnsureValid()
			{
				if (RowCount < 0)
				{
					m_DataSource.ThrowOnInvalidInnerList();
					RowCount = m_DataSource.InternalCount;
					m_DataSource.m_Dirty = false;
				}
			}

			/// <summary>
			/// Accepts indexes from 0 up to and including the cached count. Asking for exactly
			/// RowCount grows the cache by one, so a row just appended to the inner list can be
			/// reached without invalidating. For example, with RowCount 5, index 5 makes it 6 and
			/// returns row 5, while index 7 or -1 returns null. CreateRow is called on every
			/// access; nothing is kept here.
			/// </summary>
			public object this[int index]
			{
				get
				{
					EnsureValid();
					if ((index > RowCount) || (index < 0))
						return null;
					if (index == RowCount)
						RowCount++;
					var row = m_DataSource.CreateRow(index);
					return row;
				}
			}

			public void CopyTo(Array array, int index)
			{
				throw new NotImplementedException();
			}

			public int Count
			{
				get
				{
					EnsureValid();
					return RowCount;
				}
			}

			public bool IsSynchronized
			{
				get { return false; }
			}

			public object SyncRoot
			{
				get { return null; }
			}

			/// <summary>
			/// Count is re-read on each step, so a count grown by the indexer during iteration
			/// extends the loop. Each yielded row gets its position written into RowIndex.
			/// </summary>
			public System.Collections.IEnumerator GetEnumerator()
			{
				EnsureValid();
				for (int i = 0; i < this.Count; i++)
				{
					var r = (DataSourceRowBase)this[i];
					r.RowIndex = i;
					yield return r;
				}
			}
		}

		/// <summary>
		/// Addresses rows by outer (visible) position and remembers only the last row looked up, so
		/// repeated reads of one position skip the index chain. Invalidate clears that one-entry
		/// cache and has to run whenever positions can shift.
		/// </summary>
		public class RowCollection : System.Collections.ICollection
		{
			protected DataSourceBase m_DataSource;

			public RowCollection(DataSourceBase dataSource)
			{
				if (dataSource == null)
					throw new ArgumentNullException();
				m_DataSource = dataSource;
				Invalidate();
			}

			protected int LastRowIndex { get; set; }
			protected object LastRow { get; set; }

			public object this[int rowIndex]
			{
				get
				{
					// A hit needs the same outer index since the last Invalidate. Otherwise the
					// outer index is mapped to an inner index through the chain, and the row is
					// fetched with GetInnerRow.
					if (LastRowIndex != rowIndex)
					{
						LastRowIndex = rowIndex;
						LastRow = m_DataSource.GetInnerRow(m_DataSource.GetInnerIndex(rowIndex), rowIndex);
					}
					return LastRow;
				}
			}

			public void Invalidate()
			{
				LastRowIndex = -1;
				LastRow = null;
			}

			public bool Contains(object row)
			{
				// The cached row is compared by reference before the data source is asked.
				if ((LastRow != null) && (LastRow == row))
					return true;
				return m_DataSource.ContainsRow(row);
			}

			public int IndexOf(object row)
			{
				// When the row is the cached one, the cached position is the answer without asking
				// RowIndexFromRow.
				if ((LastRow != null) && (LastRow == row))
					return LastRowIndex;
				return m_DataSource.RowIndexFromRow(row);
			}

			public void CopyTo(Array array, int index)
			{
				throw new NotImplementedException();
			}

			public int Count
			{
				// Delegates to the data source's outer Count, so a deleted source reports 0 here
				// too.
				get { return m_DataSource.Count; }
			}

			public bool IsSynchronized
			{
				get { return false; }
			}

			public object SyncRoot
			{
				get { return null; }
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				// Each step goes through the indexer, so after enumeration the one-entry cache
				// holds the last row read.
				for (int i = 0; i < Count; i++)
					yield return this[i];
			}
		}

		#endregion

		#region Verwaltung der Spalten = ColumnCollection

		/// <summary>
		/// Column definitions; their add, remove and change events are turned into
		/// PropertyDescriptor list events in OnColumnAdded, OnColumnRemoved and OnColumnChanged.
		/// </summary>
		private ColumnCollection m_Columns;
		/// <summary>
		/// Named lookup indexes created by AddIndex, Find and FindAny; InvalidateIndizies marks
		/// them dirty when data changes.
		/// </summary>
		private IndexCollection m_Index;

		protected DataSourceBase()
		{
			// The chain is built from the top: m_IndexChain starts at the sort entry, whose Next
			// is the filter entry, whose Next is null and reads inner rows directly. Sort and
			// filter start disabled, so outer and inner positions are equal until one is enabled,
			// and the reverse index is enabled only through its handler while either is. Each
			// index is filled by the CreateIndex handler attached here. The source starts
			// read-only.
			this.SerializeColumns = true;
			m_Columns = CreateColumnCollection();
			m_Columns.ItemAdded += new ItemAddedEventHandler(OnColumnAdded);
			m_Columns.ItemRemoved += new ItemRemovedEventHandler(OnColumnRemoved);
			m_Columns.ItemChanged += new LTComponentChangedEventHandler(OnColumnChanged);
			m_InternalRows = CreateInternalRowCollection();
			m_Rows = CreateRowCollection();
			m_ReadOnly = true;
			m_Index = new IndexCollection();
			m_SortIndex = new ReferenceIndex("__SortIndex");
			m_SortIndex.Enabled = false;
			m_SortIndex.CreateIndex += m_SortIndex_CreateIndex;
			m_FilterIndex = new ReferenceIndex("__FilterIndex");
			m_FilterIndex.Enabled = false;
			m_FilterIndex.CreateIndex += m_FilterIndex_CreateIndex;
			this.m_FilterIndexChain = new IndexChainEntry(this, this.m_FilterIndex, null);
			this.m_SortIndexChain = new IndexChainEntry(this, this.m_SortIndex, this.m_FilterIndexChain);
			this.m_IndexChain = this.m_SortIndexChain;
			m_ReverseIndex2 = new ReferenceIndex("__ReverseIndex");
			m_ReverseIndex2.EnabledHandler = () =>
				((this.m_SortIndex?.Enabled ?? false) ||
				(this.m_FilterIndex?.Enabled ?? false));
			m_ReverseIndex2.CreateIndex += m_ReverseIndex_CreateIndex;
			ResetLastCount();
			this.SyncInnerProperties = true;
			this._EventsDisabledRefCnt = 0;
		}

		protected virtual int OnAddingInnerRow(object sender, int newInnerRowIndex)
		{
			// Registers an inner row that was just appended and returns its outer position, which
			// is always the end of the outer list. With no enabled index, Count already includes
			// the new row, giving Count - 1; an enabled sort or filter does not yet contain it,
			// giving Count. For example, with a filter showing 3 rows the new row gets position 3.
			// The filter maps 3 to the new inner index, the sort maps 3 to itself, and the reverse
			// index maps back to 3, with no re-evaluation.
			ResetLastCount();
			int outerIndex = this.Count - 1;
			{
				bool hasOtherIndex = false;
				for (var index = m_IndexChain; index != null; index = index.Next)
				{
					if (index.Index != null && index.Index.Enabled)
					{
						hasOtherIndex = true;
						break;
					}
				}
				if (hasOtherIndex)
				{
					outerIndex++;
				}
			}
			if (m_FilterIndex.Enabled)
			{
				m_FilterIndex.Add(outerIndex, newInnerRowIndex);
			}
			if (m_SortIndex.Enabled)
			{
				m_SortIndex.Add(outerIndex, outerIndex);
			}
			ReverseIndexAdd(sender, newInnerRowIndex, outerIndex);
			// The args carry no property, so every enabled named index is dirtied.
			InvalidateIndizies(new ListChangedEventArgs(ListChangedType.ItemAdded, newInnerRowIndex));
			return outerIndex;
		}

		protected virtual void OnRemovingInnerRow(object sender, ListChangedEventArgs args)
		{
			// Expects NewIndex to hold the outer position and OldIndex the inner index, as built
			// by OnInnerListItemDeleted. Null args or a negative index mean the row cannot be
			// located, and everything is invalidated instead. Filter and sort entries are removed
			// at NewIndex and the reverse entry at OldIndex. The reverse index is then kept rather
			// than invalidated because it was just adjusted.
			if ((args == null) || ((args.NewIndex < 0) || (args.OldIndex < 0)))
			{
				Invalidate();
				return;
			}
			if (m_FilterIndex.Enabled)
			{
				m_FilterIndex.RemoveAt(args.NewIndex);
			}
			if (m_SortIndex.Enabled)
			{
				m_SortIndex.RemoveAt(args.NewIndex);
			}
			ReverseIndexRemove(sender, args.OldIndex);
			InvalidateIndizies(args);
			InvalidateInnerRows(false);
		}

		protected abstract void OnInnerListRowAdded(object sender, int internalListIndex, int innerListIndex);

		protected virtual Column GetOuterColumnFromInnerColumn(object sender, PropertyDescriptor pd)
		{
			// Matches the inner property's name against each column's inner column name; a null
			// descriptor gives null.
			if (pd == null)
				return null;
			var col = this.Columns.GetByInnerColumnName(pd.Name);
			return col;
		}

		protected virtual void OnInnerListItemChanged(object sender, ListChangedEventArgs e)
		{
			// Drops changes to inner properties that have no outer column, or whose column has no
			// descriptor. The row is translated to its outer position and CommitItemChanged is
			// raised first; then the indexes named after the column are dirtied. Filter and sort
			// are marked dirty when a filter is active outside BeginSetValue, or when the sorted
			// column changed, except for the row of a pending AddNew. ItemChanged is raised last.
			Column outerColumn = GetOuterColumnFromInnerColumn(sender, e.PropertyDescriptor);
			if (outerColumn == null)
				return;
			PropertyDescriptor pd = null;
			if (outerColumn != null)
				pd = outerColumn.PropertyDescriptor;
			if (pd == null)
				return;
			// A negative inner index is passed through unchanged instead of being translated.
			var outerIndex = (e.NewIndex < 0) ? e.NewIndex : CalcReverseIndex(sender, e.NewIndex);
			FireExtendedListChanged(new ExtendedListChangedEventArgs(
				ExtendedListChangedType.CommitItemChanged, pd, outerIndex));
			var le = new ListChangedEventArgs(e.ListChangedType, outerIndex, pd);
			InvalidateIndizies(le);
			if (((m_SettingValue < 1) && m_FilterIndex.Enabled) || (this.SortColumnName == pd.Name))
			{
				if ((m_AddNewIndex != outerIndex) || (m_AddNewIndex < 0))
				{
					this.SetDirtyFilter();
					this.SetDirtySort();
				}
			}
			FireListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, outerIndex, pd));
		}

		protected virtual void OnInnerListItemAdded(object sender, ListChangedEventArgs e)
		{
			ResetLastCount();
			// The translated outer position and the AddNew state tell four cases apart. The
			// pending AddNew row being reported again finishes the transaction, raising
			// CommitItemAdded, ItemAdded and, for identity sources, AfterItemAdded. While AddNew
			// runs, the row is only registered and its position stored, since AddNew raises
			// ItemAdded itself. An unknown row is registered and announced, a known one goes to
			// OnInnerListRowAdded, and any other negative value resets the list.
			int outerIndex = CalcReverseIndex(sender, e.NewIndex);
			if ((this.m_AddNewIndex > -1) && (outerIndex > -1) && (outerIndex == m_AddNewIndex))
			{
				this.m_AddNewIndex = -1;
				FireExtendedListChanged(
					new ExtendedListChangedEventArgs(
						ExtendedListChangedType.CommitItemAdded, null, outerIndex));
				InvalidateIndizies(new ListChangedEventArgs(e.ListChangedType, outerIndex));
				FireListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, outerIndex));
				if (HasIdentity)
				{
					FireExtendedListChanged(
						new ExtendedListChangedEventArgs(
							ExtendedListChangedType.AfterItemAdded, null, outerIndex));
				}
			}
			else if (m_AddingNewRow)
			{
				// Hinzufügen einer neuen Zeile wird unterdrückt
				m_AddNewIndex = OnAddingInnerRow(sender, e.NewIndex);
			}
			else if (outerIndex == -1)
			{
				m_AddNewIndex = OnAddingInnerRow(sender, e.NewIndex);
				FireListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, m_AddNewIndex));
			}
			else if (outerIndex > -1)
			{
				OnInnerListRowAdded(sender, outerIndex, e.NewIndex);
			}
			else
				Reset();
		}

		// e enthält die innereIndex-Werte
		protected virtual void OnInnerListItemDeleted(object sender, ListChangedEventArgs e)
		{
			// Any type other than ItemDeleted is rejected. The deleted inner index is translated
			// while the reverse index still holds it, and the rebuilt args carry the outer
			// position as NewIndex and the inner index as OldIndex, the layout OnRemovingInnerRow
			// expects. While m_RemovingRow is set no event is raised here. Otherwise a located row
			// produces ItemDeleted at its outer position, and an unlocated one produces a Reset.
			ResetLastCount();
			ListChangedEventArgs updatedEventsArgs = null;
			if (e.ListChangedType != ListChangedType.ItemDeleted)
			{
				throw new InvalidOperationException(
					"OnInnerListItemDeleted: e.ListChangedType != ListChangedType.ItemDeleted");
			}
			int outerIndex = CalcReverseIndex(sender, e.NewIndex);
			if (outerIndex > -1)
			{
				updatedEventsArgs = new ListChangedEventArgs(e.ListChangedType, outerIndex, e.NewIndex);
			}
			OnRemovingInnerRow(sender, updatedEventsArgs);
			if (m_RemovingRow)          // wird gerade CommitRemove ausgeführt?
				return;
			if (updatedEventsArgs != null)
				FireListChanged(updatedEventsArgs);
			else
				Reset();
		}

		protected virtual void OnInnerListReset(object sender, ListChangedEventArgs e)
		{
			// The pending AddNew index is cleared before Reset, so Reset and FireResetList do not
			// assert on it again; Reset still ends the inner new row through InternalEndNew.
			if (this.m_AddNewIndex > -1)
			{
				TraceHelper.Assert("Reset vor InternalEndNew!", false);
			}
			this.m_AddNewIndex = -1;
			Reset();
		}

		/// <summary>
		/// True only inside Reset; it lets InvalidateSort and InvalidateFilter invalidate even
		/// during a batch update or a value write.
		/// </summary>
		protected bool Resetting { get; set; }

		public virtual void Reset()
		{
			// Ends any pending new row and invalidates columns, sort, filter, named indexes and
			// row caches, then raises the Reset event. FireResetList runs after Resetting is
			// cleared, so code run from its handlers follows the normal batch and value-write
			// rules again.
			Resetting = true;
			try
			{
				if (this.m_AddNewIndex > -1)
				{
					TraceHelper.Assert("Reset vor InternalEndNew!", false);
				}
				InternalEndNew();
				Invalidate();
			}
			finally
			{
				Resetting = false;
			}
			FireResetList();
		}

		/// <summary>
		/// When false, property added, deleted and changed notifications from the inner source
		/// leave Columns untouched.
		/// </summary>
		public bool SyncInnerProperties { get; set; }

		protected virtual Column OnCreateColumn(object sender, ListChangedEventArgs e)
		{
			// For a DataTable or DataView sender, the column is generated from the DataColumn
			// whose name matches the descriptor; any other sender uses the descriptor itself. A
			// null from the generator means no column is created, and a created column is attached
			// to this source.
			if (sender is DataTable)
			{
				Column column = GetColumnGenerator().GenerateColumn(((DataTable)sender).Columns[e.PropertyDescriptor.Name]);
				if (column == null)
					return null;
				column.DataSource = this;
				return column;
			}
			if (sender is DataView)
			{
				Column column = GetColumnGenerator().GenerateColumn(((DataView)sender).Table.Columns[e.PropertyDescriptor.Name]);
				if (column == null)
					return null;
				column.DataSource = this;
				return column;
			}
			else
			{
				Column column = GetColumnGenerator().GenerateColumn(e.PropertyDescriptor);
				if (column == null)
					return null;
				column.DataSource = this;
				return column;
			}
		}

		protected virtual void OnDeleteColumn(object sender, ListChangedEventArgs e)
		{
			// Does nothing when this source has no column under the descriptor's name.
			Column column = Columns[e.PropertyDescriptor.Name];
			if (column == null)
				return;
			Columns.Remove(column);
		}

		protected virtual void OnInnerPropertyAdded(object sender, ListChangedEventArgs e)
		{
			if (!this.SyncInnerProperties)
				return;
			if (e.PropertyDescriptor == null)
				return;
			Column column = OnCreateColumn(sender, e);
			if (column == null)
				return;
			Columns.Add(column);
		}

		protected virtual void OnInnerPropertyDeleted(object sender, ListChangedEventArgs e)
		{
			if (!this.SyncInnerProperties)
				return;
			if (e.PropertyDescriptor == null)
				return;
			OnDeleteColumn(sender, e);
		}

		protected virtual void OnInnerPropertyChanged(object sender, ListChangedEventArgs e)
		{
			if (!this.SyncInnerProperties)
				return;
			if (e.PropertyDescriptor == null)
				return;
			var column = GetOuterColumnFromInnerColumn(sender, e.PropertyDescriptor);
			if (column == null)
				return;
			// The matching outer column is reset before PropertyDescriptorChanged is raised with
			// its descriptor, so listeners read the column after its reset.
			column.Reset();
			FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, column.PropertyDescriptor));
		}

		/// <summary>
		/// Liefert die Spalten der DatenQuelle.
		/// Die Struktur der Quelle wird bestimmt durch die innere Datenquelle (InnerDataSource), 
		/// wenn eine vorhanden ist.
		/// </summary>
		public ColumnCollection Columns
		{
			get
			{
				return m_Columns;
			}
		}
		public IndexCollection Index
		{
			get
			{
				return m_Index;
			}
		}

		/// <summary>
		/// Overridable so a subclass can supply its own collection; it is called from the base
		/// constructor, before the subclass constructor body has run.
		/// </summary>
		protected virtual ColumnCollection CreateColumnCollection()
		{
			return new ColumnCollection(this);
		}

		#endregion

		#region Events

		public bool ListChanging
		{
			// True while ListChanged handlers run; FireListChanged drops any event raised from
			// inside them.
			get { return m_ListChanging; }
		}

		public event ListChangedEventHandler ListChanged;

		protected internal virtual void FireListChanged(ListChangedEventArgs args)
		{
			// Every call first records a change for the current batch update, even when the event
			// is suppressed afterwards. Then, in order, a Reset during Requery is only remembered,
			// InterceptListChanged may cancel, and the event is dropped while events are disabled,
			// initialization is open or handlers are already running. Nested events from handlers
			// are not queued; they are lost.
			this.DataBatchUpdateChangeTracking.SetChanged();
			// Normalerweise (bei sortierten/gefilteren Quellen) wird in der Methode Requery die Methode Reset
			//	ausgeführt, wenn die Quelle als dirty identifiziert wurde.
			// Nachdem es aber Fälle geben kann, in denen nicht alle Quellen einer Eltern/Kind-Beziehung als dirty 
			//	identifiziert werden (oder vom Parent zuerst bearbeitet werden), kann es sein, dass die Kind-Quellen erst nachgelagert 
			//	freigegeben werden und die Invalidierung zu spät ausgeführt wird.
			// Aus diesem Grund wird im Falle der Requery ein ListChanged Ereignis abgefangen und getarnt, wobei die Enstehung des Ereignisses sichergestellt wird.
			if ((args != null) && (args.ListChangedType == ListChangedType.Reset))
			{
				if (this.RequeryInProgress)
				{
					this.RequeryShouldFireResetList = true;
					return;
				}
			}


			if (InterceptListChanged != null)
			{
				var ea = new InterceptListChangedEventArgs(args);
				ea.Initializing = m_Initializing > 0;
				this.InterceptListChanged(this, ea);
				if (ea.Cancel)
					return;
			}

			if (EventsDisabled || (m_Initializing > 0) || m_ListChanging)
			{
				return;
			}
			m_ListChanging = true;
			try
			{
				if (this.ListChanged != null)
				{
					ListChanged(this, args);
				}
			}
			finally
			{
				m_ListChanging = false;
			}
		}

		protected internal virtual void FireResetList()
		{
			// Clears the AddNew and removal state and the dirty flag, and resets the columns,
			// before raising Reset with index 0.
			if (this.m_AddNewIndex > -1)
			{
				TraceHelper.Assert("Reset vor InternalEndNew!", false);
			}
			this.InternalEndNew();
			m_AddingNewRow = false;
			m_RemovingRow = false;
			m_Dirty = false;
			ResetColumns();
			FireListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0));
		}

		protected void Invalidate()
		{
			Invalidate((ListChangedEventArgs)null);
		}

		protected virtual void Invalidate(ListChangedEventArgs args)
		{
			// Sort and filter are marked dirty before their invalidation calls, so they can be
			// rebuilt at once when the batch and value-write rules allow; the row caches and
			// reverse index follow. The args only narrow which named indexes are dirtied. The
			// counter increment lets callers detect through InvalidateCount that an invalidation
			// happened.
			ResetColumns();
			SetDirtySort();
			InvalidateSort();
			SetDirtyFilter();
			InvalidateFilter();
			InvalidateIndizies(args);
			InvalidateInnerRows();
			IncrementInvalidateCount();
		}

		protected void InvalidateIndizies()
		{
			InvalidateIndizies((ListChangedEventArgs)null);
		}

		protected virtual void InvalidateIndizies(ListChangedEventArgs triggeredBy)
		{
			// With no triggering property, every enabled named index is dirtied and invalidated.
			// With one, only indexes whose name equals the property name are affected, which is
			// how AddIndex names them. Disabled indexes are skipped.
			string name = triggeredBy == null || triggeredBy.PropertyDescriptor == null ? null : triggeredBy.PropertyDescriptor.Name;

			foreach (IIndex index in this.Index)
			{
				if (String.IsNullOrEmpty(name) || (index.Name == name))
				{
					if (index.Enabled)
					{
						index.SetDirty(new IndexInvalidationArgs(triggeredBy));
						index.Invalidate();
					}
				}
			}
		}

		protected void IncrementInvalidateCount()
		{
			_currentInvalidateCnt++;
		}
		/// <summary>
		/// Die Anzahl der Invalidierungsaufrufe, die bis zur aktuellen Zeit gestartet wurden.
		/// 
		/// Wird verwendet zum nachvollziehen ob eine Invalidierung gestartet wurde.
		/// </summary>
		public Int64 InvalidateCount
		{
			get
			{
				return this._currentInvalidateCnt;
			}
		}

		/// <summary>
		/// RequeryInProgress blocks reentrant Requery calls and makes FireListChanged hold back a
		/// Reset. RequeryShouldFireResetList records that a Reset is owed, and
		/// RequerySuppressFireResetList lets a caller keep it owed instead of firing it when
		/// Requery ends.
		/// </summary>
		protected virtual bool RequeryInProgress { get; set; }
		protected virtual bool RequeryShouldFireResetList { get; set; }
		protected virtual bool RequerySuppressFireResetList { get; set; }

		public abstract IEnumerable<object> InnerDataSources { get; }

		protected abstract void RequeryInnerList();

		protected virtual void RequeryInternal()
		{
			// A dirty filter or sort means visible positions may have changed, so a Reset is owed
			// and everything is invalidated; raising the Reset itself is left to Requery.
			if (m_FilterIndex.IsDirty)
			{
				this.RequeryShouldFireResetList = true;
			}
			if (m_SortIndex.IsDirty)
			{
				this.RequeryShouldFireResetList = true;
			}
			if (this.RequeryShouldFireResetList)
			{
				Invalidate();
			}
		}

		public virtual void Requery()
		{
			// Reentrant calls return at once. The inner list is requeried before this source
			// checks its own dirty state, and any Reset triggered meanwhile is deferred through
			// the flag. After the flag is cleared, a single FireResetList runs unless suppression
			// is on, in which case the owed Reset stays recorded for a later Requery.
			if (this.RequeryInProgress)
			{
				return;
			}
			this.RequeryInProgress = true;
			try
			{
				RequeryInnerList();
				RequeryInternal();
			}
			finally
			{
				this.RequeryInProgress = false;
			}
			if (this.RequeryShouldFireResetList && !this.RequerySuppressFireResetList)
			{
				this.RequeryShouldFireResetList = false;
				FireResetList();
			}
		}

		protected void ResetColumns()
		{
			this.Columns.Reset(true);
		}

		protected virtual void OnColumnRemoved(object sender, EventArgs e)
		{
			Column column = (Column)sender;
			// Column events are ignored for columns not attached to a source and while structural
			// changes are suspended, as during ReadXml; removals are also ignored after disposal.
			if (column == null || column.DataSource == null || SuspendStructuralChanges || m_Disposed)
				return;
			FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorDeleted, -1, column.PropertyDescriptor));
		}

		protected virtual void OnColumnAdded(object sender, EventArgs e)
		{
			Column column = (Column)sender;
			if (column == null || column.DataSource == null || SuspendStructuralChanges)
				return;
			FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, -1, column.PropertyDescriptor));
		}

		protected virtual void OnColumnChanged(object sender, LTComponentChangedEventArgs e)
		{
			Column column = (Column)sender;
			if (column == null || column.DataSource == null || SuspendStructuralChanges)
				return;
			// A Deleted-category change toggles visibility for listeners: a column now marked
			// deleted is reported as removed, and one whose deleted mark was cleared as added. Any
			// other change is reported as a descriptor change.
			if (e.Category == ChangeCategory.Deleted)
			{
				if (column.Deleted)
				{
					FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorDeleted, -1, column.PropertyDescriptor));
					return;
				}
				FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorAdded, -1, column.PropertyDescriptor));
				return;
			}
			FireListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1, column.PropertyDescriptor));
		}

		public virtual ColumnGenerator GetColumnGenerator()
		{
			// Overridable so a subclass can use another generator; OnCreateColumn goes through it
			// for every inner property.
			return Column.ColumnGenerator;
		}

		#endregion

		#region General Data

		protected internal abstract System.ComponentModel.PropertyDescriptorCollection InternalPropertyDescriptors { get; }

		public abstract Type RowType { get; }

		/// <summary>
		/// Ermittelt den Wert an der gesuchten Position. Dabei wird jeder Vergleich (sofern vorhanden) angewendet.
		/// </summary>
		public object this[Column column, int rowIndex]
		{
			get
			{
				ThrowOnInvalidInnerList();
				// The row index is an outer position, so the value comes from the sorted and
				// filtered view and is read through the column's descriptor.
				return column.PropertyDescriptor.GetValue(this[rowIndex]);
			}
			set
			{
				ThrowOnInvalidInnerList();
				// The name and position overloads below reach this ReadOnly check by delegating to
				// this setter.
				ThrowIfReadOnly();
				column.PropertyDescriptor.SetValue((this[rowIndex]), value);
			}
		}

		/// <summary>
		/// Ermittelt den Wert an der gesuchten Position. Dabei wird jeder Vergleich (sofern vorhanden) angewendet.
		/// </summary>
		public object this[string columnName, int rowIndex]
		{
			get
			{
				ThrowOnInvalidInnerList();
				return this[this.Columns[columnName], rowIndex];
			}
			set
			{
				ThrowOnInvalidInnerList();
				this[this.Columns[columnName], rowIndex] = value;
			}
		}

		/// <summary>
		/// Ermittelt den Wert an der gesuchten Position. Dabei wird jeder Vergleich (sofern vorhanden) angewendet.
		/// </summary>
		public object this[int columnIndex, int rowIndex]
		{
			get
			{
				ThrowOnInvalidInnerList();
				return this[Columns[columnIndex], rowIndex];
			}
			set
			{
				ThrowOnInvalidInnerList();
				this[Columns[columnIndex], rowIndex] = value;
			}
		}

		/// <summary>
		/// Ermittelt den Wert an der gesuchten Position. Dabei wird jeder Vergleich (sofern vorhanden) angewendet.
		/// </summary>
		public object this[string columnName, object row]
		{
			get
			{
				ThrowOnInvalidInnerList();
				// The row object goes to the column directly, without any position lookup.
				return Columns[columnName][row];
			}
			set
			{
				ThrowOnInvalidInnerList();
				ThrowIfReadOnly();
				Columns[columnName][row] = value;
			}
		}

		/// <summary>
		/// Ermittelt den Wert an der gesuchten Position. Dabei wird jeder Vergleich (sofern vorhanden) angewendet.
		/// </summary>
		public object this[int columnIndex, object row]
		{
			get
			{
				ThrowOnInvalidInnerList();
				return Columns[columnIndex][row];
			}
			set
			{
				ThrowOnInvalidInnerList();
				ThrowIfReadOnly();
				Columns[columnIndex][row] = value;
			}
		}

		public Column this[string columnName]
		{
			get
			{
				return Columns[columnName];
			}
		}

		public object this[int rowIndex]
		{
			get
			{
				// Outer position through the Rows cache; rows cannot be replaced, so the setter
				// always throws.
				return m_Rows[rowIndex];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		protected internal virtual object GetMismatchValue(Type t)
		{
			// Returns DBNull whatever the type; subclasses can return a type-specific value.
			return DBNull.Value;
		}

		protected void ThrowIfReadOnly()
		{
			if (ReadOnly)
				throw new InvalidOperationException("DataSource is ReadOnly");
		}

		protected abstract bool IsInvalidInnerList { get; }

		/// <summary>
		/// Gibt an, ob die Daten der Datenquelle gültig sind.
		/// 
		/// Die Datenquelle kann z. B. eingesetzt werden wenn die zugrundeliegende Datenquelle nicht mehr
		/// zur Verfügung steht.
		/// </summary>
		public bool Ready
		{
			get
			{
				return !IsInvalidInnerList;
			}
		}

		protected void ThrowOnInvalidInnerList()
		{
			// After disposal the check is skipped and nothing is thrown.
			if (m_Disposed)
				return;
			if (IsInvalidInnerList)
			{
				throw new InvalidOperationException("InnerDataSource not set");
			}
		}

		/// <summary>
		/// Informationsfunktion
		/// 
		/// Gibt an ob die Rekursion bis zur Root-Datenquelle mit Daten beliefert werden kann.
		/// </summary>
		public bool CanGetData
		{
			get
			{
				return !this.IsInvalidInnerListRecursive();
			}
		}

		protected virtual bool IsInvalidInnerListRecursive()
		{
			// The base version checks only this level; overrides can extend the check used by
			// CanGetData.
			return IsInvalidInnerList;
		}

		protected int GetOuterIndex(object sender, int innerRowIndex)
		{
			ThrowOnInvalidInnerList();
			// The sender is passed on to CalcReverseIndex, which does not use it in the base
			// version.
			return CalcReverseIndex(sender, innerRowIndex);
		}

		/// <summary>
		/// The outer (visible) row index of an inner row index.
		/// </summary>
		public int GetOuterIndex(int innerRowIndex)
		{
			return GetOuterIndex(this, innerRowIndex);
		}

		public int GetInnerIndex(int outerRowIndex)
		{
			ThrowOnInvalidInnerList();
			// Walks the chain top-down: the sort index maps the outer position to a filtered
			// position, and the filter index maps that to an inner index; a disabled entry passes
			// the number through. For example, if sort maps 0 to 2 and filter maps 2 to 7, outer
			// row 0 is inner row 7.
			return this.m_IndexChain.GetIndex(outerRowIndex);
		}

		protected virtual object GetInnerRow(int internalRowIndex, int outerRowIndex)
		{
			ThrowOnInvalidInnerList();
			// The outer index is unused here; the filter and sort builders pass -1 for it.
			return m_InternalRows[internalRowIndex];
		}

		protected internal abstract int InternalCount { get; }
		protected internal abstract object InternalRow(int index);
		protected internal abstract int RowIndexFromRow(object outerRow);
		protected internal abstract object InternalRowFromRow(object outerRow);
		protected internal abstract int InternalRowIndexFromRow(object outerRow);
		protected internal abstract bool ContainsRow(object outerRow);
		protected internal abstract void InternalBeginInit();
		protected internal abstract void InternalEndInit();

		public InternalRowCollection InternalRows
		{
			get
			{
				// Unlike Rows, this collection is addressed by inner index and ignores sort and
				// filter.
				ThrowOnInvalidInnerList();
				return m_InternalRows;
			}
		}

		public RowCollection Rows
		{
			get
			{
				ThrowOnInvalidInnerList();
				return m_Rows;
			}
		}

		protected virtual RowCollection CreateRowCollection()
		{
			return new RowCollection(this);
		}

		protected virtual InternalRowCollection CreateInternalRowCollection()
		{
			return new InternalRowCollection(this);
		}
		protected InternalRowCollection m_InternalRows;
		protected RowCollection m_Rows;

		/// <summary>
		/// CreateRow für die Zeilen der Schnittstelle dieser Datenquelle
		/// </summary>
		protected abstract object CreateRow(int internalRowIndex);

		#endregion
		#region Events, überwacht die innere Datenquelle

		protected abstract void OnInnerListChanged(object sender, ListChangedEventArgs e);
		protected abstract void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e);

		protected virtual void ResetLastCount()
		{
			// Forces Count to be recomputed from the index chain on its next read.
			this.m_LastCount = -1;
		}

		public virtual int Count
		{
			get
			{
				if (this.Deleted)
				{
					// wenn die Datenquelle gelöscht ist, dann liefert sie 0, z. B. für Liste von Datenquellen
					return 0;
				}
				// -1 marks the cache as stale; the chain then returns the count of the topmost
				// enabled index, or InternalCount when none is enabled. Code that changes rows or
				// indexes must call ResetLastCount first, or Count keeps its old value.
				if (m_LastCount < 00)
				{
					m_LastCount = this.m_IndexChain.GetCount();
				}
				return m_LastCount;
			}
		}
		public abstract bool AllowNew { get; }
		public abstract bool AllowEdit { get; }
		public abstract bool AllowRemove { get; }

		public override bool Deleted
		{
			get
			{
				return base.Deleted;
			}
			set
			{
				// Only a real change resets the list, so listeners see the count drop to 0 or come
				// back.
				if (this.Deleted == value)
					return;
				base.Deleted = value;
				this.Reset();
			}
		}

		public virtual bool ReadOnly
		{
			get
			{
				return m_ReadOnly;
			}
			set
			{
				// Starts true; value setters and RemoveAt throw while it is set. Changing it
				// raises nothing.
				if (m_ReadOnly == value)
					return;
				m_ReadOnly = value;
			}
		}
		#endregion

		public bool Contains(object row)
		{
			return Rows.Contains(row);
		}

		public int IndexOf(object row)
		{
			return Rows.IndexOf(row);
		}

		#region Indizes

		public void AddIndex(PropertyDescriptor property)
		{
			AddIndex(property, null);
		}

		public virtual void AddIndex(PropertyDescriptor property, Type indexType)
		{
			// An existing index of the same name and type is kept. A null type creates a
			// SimpleIndex, and any type other than SimpleIndex or LTKeyComparerIndex throws. The
			// new index is named after the property, which ties it to InvalidateIndizies by name,
			// and is invalidated right away.
			if (property == null)
				throw new ArgumentNullException();
			if (Index.Contains(property.Name, indexType))
				return;
			if ((indexType != null) && (indexType == typeof(LTKeyComparerIndex)))
			{
				LTKeyComparerIndex index = new LTKeyComparerIndex(property.Name, this);
				Index.Add(index);
				index.Invalidate();
			}
			else if ((indexType == null) || (indexType == typeof(SimpleIndex)))
			{
				SimpleIndex index = new SimpleIndex(property.Name, this);
				Index.Add(index);
				index.Invalidate();
			}
			else
				throw new ArgumentException("Unknown Index Type");
		}

		public virtual bool SupportsIndex(PropertyDescriptor property, Type indexType)
		{
			// The property is not looked at; only the two index types count.
			return (indexType == typeof(LTKeyComparerIndex)) || (indexType == typeof(SimpleIndex));
		}

		public int Find(string columnName, object key)
		{
			return Find(Columns[columnName], key);
		}

		public int Find(string columnName, Type indexType, object key)
		{
			return Find(Columns[columnName], indexType, key);
		}

		public int Find(Column column, object key)
		{
			if (column == null)
				throw new ArgumentNullException("104920062012: Spalte nicht gefunden");
			return Find(column.PropertyDescriptor, key);
		}

		public int Find(Column column, Type indexType, object key)
		{
			if (column == null)
				throw new ArgumentNullException("105020062012: Spalte nicht gefunden");
			return Find(column.PropertyDescriptor, indexType, key);
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return Find(property, null, key);
		}

		public virtual int Find(PropertyDescriptor property, Type indexType, object key)
		{
			// The index is created on first use and invalidated before each lookup; -1 comes back
			// when no index exists under that name and type.
			ThrowOnInvalidInnerList();
			AddIndex(property, indexType);
			var index = Index[property.Name, indexType];
			if (index == null)
				return -1;
			index.Invalidate();
			return index[key];
		}

		public GroupingElement FindAny(string columnName, object key)
		{
			return FindAny(Columns[columnName], key);
		}

		public GroupingElement FindAny(string columnName, Type indexType, object key)
		{
			return FindAny(Columns[columnName], indexType, key);
		}

		public GroupingElement FindAny(Column column, object key)
		{
			if (column == null)
				throw new ArgumentNullException("Column");
			return FindAny(column.PropertyDescriptor, key);
		}

		public GroupingElement FindAny(Column column, Type indexType, object key)
		{
			if (column == null)
				throw new ArgumentNullException("Column");
			return FindAny(column.PropertyDescriptor, indexType, key);
		}

		public GroupingElement FindAny(PropertyDescriptor property, object key)
		{
			return FindAny(property, null, key);
		}

		public GroupingElement FindAny(PropertyDescriptor property, Type indexType, object key)
		{
			// Same flow as Find, but every match comes back as a GroupingElement; null when the
			// index found does not implement ISimpleIndex. A null property throws here, while Find
			// relies on AddIndex for that.
			if (property == null)
				throw new ArgumentNullException("PropertyDescriptor");
			ThrowOnInvalidInnerList();
			AddIndex(property, indexType);
			var index = (Index[property.Name, indexType]) as ISimpleIndex;
			if (index == null)
				return null;
			index.Invalidate();
			return index.GetAll(key);
		}

		/// <summary>
		/// Prüft ob die aktuellen Werte einer mittels Index identifizierten Spalte eindeutig sind.
		/// 
		/// Ist der angesprochene Index eine LTKeyComparerIndex, wird eine optimierte Verarbeitung 
		/// durchgeführt, die mit vertretbarem Aufwand nur Indexeinträge miteinander vergleicht.
		/// 
		/// Die restlichen Indizestypen werden mittels der Methode FindAny ausgewertet. Dabei 
		/// bedeutet, dass tatsächlich alle Zeilen aufgesucht und je vorkommenden Wert ermittelt wird
		/// ob er eindeutig ist.
		/// </summary>
		public bool AreCurrentValuesUnique(PropertyDescriptor property, Type indexType, bool ignoreDBNull)
		{
			if (property == null)
				throw new ArgumentNullException("PropertyDescriptor");
			ThrowOnInvalidInnerList();
			AddIndex(property, indexType);
			var index = Index[property.Name, indexType] as ISimpleIndex;
			// An index that does not implement ISimpleIndex gives false.
			if (index == null)
				return false;
			var index2 = index as IIsColumnUniqueSupport;
			if (index2 != null)
			{
				index.Invalidate();
				return index2.IsColumnUnique(ignoreDBNull);
			}
			Trace.TraceWarning("AreCurrentValuesUnique: Ineffizienter Aufruf, da der verwendete Index nicht IIsColumnUniqueSupport unterstützt.");
			// The fallback looks up the value of every visible row, and the first value with more
			// than one match ends the scan with false.
			foreach (var row in this)
			{
				var res = index.GetAll(property.GetValue(row));
				if (res.Values.Count() > 1)
					return false;
			}
			return true;
		}
		#endregion

		#region Rows Erstellen, Verändern

		/// <summary>
		/// Outer position of the row created by the pending AddNew, or -1 when none is pending. It
		/// is set by OnInnerListItemAdded during AddNew and cleared when the inner source reports
		/// that row as added again, or on an inner reset.
		/// </summary>
		protected int m_AddNewIndex = -1;
		/// <summary>
		/// Wird im Rahmen einer AddNew-Transaktion die Index im Entstehen angegeben.
		/// 
		/// Ist ein gültiger Index angegeben, ist hat AddNew ausgeführt werden, ländet 
		/// die neue Zeile aber noch nicht tatsächlich in der Datendollen.
		/// 
		/// Siehe auch: m_AddingNewRow, m_AddNewIndex
		/// </summary>
		public int AddNewRowIndex
		{
			get
			{
				return m_AddNewIndex;
			}
		}

		public void AssertAddNewIndexIsNeg()
		{
			TraceHelper.Assert((m_AddNewIndex < 0));
		}

		public virtual object AddNew()
		{
			// Any earlier pending new row is ended first. Reading Count fills the cached count,
			// but the baseline for the check is ReverseIndexCount. While m_AddingNewRow is set,
			// OnInnerListItemAdded only records the new row's position, and the row is read at
			// Count - 1 since new rows are always placed last. For example, with a baseline of 10,
			// a Count of 11 afterwards is accepted and 12 throws.
			ThrowOnInvalidInnerList();
			if (!this.AllowNew)
				throw new NotSupportedException("Adding new rows to this table is not supported");
			if (m_AddNewIndex > -1)
			{
				TraceHelper.Assert("");
			}
			this.InternalEndNew();
			this.ResetLastCount();
			int c = Count;
			c = ReverseIndexCount;
			int cInner = InternalCount;
			object row = null;
			this.m_AddingNewRow = true;
			try
			{
				var newInnerRow = this.AddNewInnerRow();
				this.ResetLastCount();
				if (this.Count > c + 1)
				{
					throw new InvalidOperationException("201511201353: Beim Hinzufügen einer Zeile in die innere Datenquelle wurde mehr als eine neue Zeile angelegt.");
				}
				row = Rows[Count - 1];
			}
			finally
			{
				m_AddingNewRow = false;
			}
			if (row != null)
				FireListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, Count - 1));
			return row;
		}
		/// <summary>
		/// Soll in der Ableitung die Funktion übersteuern um spezielle Besonderheiten bei der Erstellung einer neuen Zeile
		/// mit Identifier unterzubringen.
		/// 
		/// Trennung von virtuellem "InternalAddNewInnerRow" erfolgt, um Sonderaktivitäten wie "VerifyInternalIndizies2"
		/// nicht doppelt auslösen zu müssen.
		/// </summary>
		protected object AddNewInnerRow()
		{
			// Builds the indexes before the inner add, so OnAddingInnerRow appends the new row to
			// complete indexes.
			this.VerifyInternalIndizies2();
			// Identity sources announce the insert beforehand with row index -1, since the row has
			// no position yet.
			if (this.HasIdentity)
			{
				FireExtendedListChanged(
					new ExtendedListChangedEventArgs(ExtendedListChangedType.BeforeItemAdded, null, -1));
			}

			return this.InternalAddNewInnerRow();
		}
		/// <summary>
		/// Erstellt eine neue Zeile in der darunterliegenden Datenquelle (InnerDataSource).
		/// </summary>
		protected abstract object InternalAddNewInnerRow();
		/// <summary>
		/// Beendet das Anlegen der neuen Zeile in der darunterliegenden Datenquelle.
		/// </summary>
		protected abstract void InternalEndNew();
		/// <summary>
		/// Verwirft das Anlegen der neuen Zeile in der darunterliegenden Datenquelle.
		/// </summary>
		protected abstract void InternalCancelNew();

		public static void InitWithDefaultValues(DataSourceRowBase dsr)
		{
			// Writes each column's DefaultValue into the row through its descriptor, skipping
			// read-only columns and columns whose default is DBNull; a null row is ignored.
			if (dsr == null)
				return;

			foreach (Column column in dsr.Columns)
			{
				object value = column.PropertyDescriptor.GetValue(dsr);
				if (!(column.DefaultValue is DBNull) && !column.ReadOnly)
				{
					column.PropertyDescriptor.SetValue(dsr, column.DefaultValue);
				}
			}
		}

		public void Remove(object row)
		{
			(this as IList).Remove(row);
		}
		
		public DataSource Select(string expression)
		{
			// Returns a new DataSource layered on this one with the expression as its filter; this
			// source stays unfiltered. An invalid expression throws from the FilterExpression
			// setter.
			ThrowOnInvalidInnerList();
			var ds = new DataSource(this, true);
			ds.FilterExpression = expression;
			return ds;
		}

		public object Compute(string expression)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Suspend-Funktionen

		/// <summary>
		/// Interner Counter der Suspend-Funktionen - inkrementieren wenn StrukturVerzögerung beginnt, dekrementellen wenn endet.
		/// </summary>
		int m_nSuspendStructuralChanges = 0;

		/// <summary>
		/// Beginnt eine Verzögerung struktureller Änderungen.
		/// </summary>
		protected internal void BeginSuspendStructuralChanges()
		{
			m_nSuspendStructuralChanges++;
		}
		/// <summary>
		/// Beendet eine Verzögerung struktureller Änderungen.
		/// </summary>
		protected internal void EndSuspendStructuralChanges()
		{
			m_nSuspendStructuralChanges--;
		}
		/// <summary>
		/// Berichtet, ob Änderungen der Struktur erfolgen sollen.
		/// </summary>
		protected internal bool SuspendStructuralChanges
		{
			get
			{
				// Also true while events are disabled; column add, remove and change events are
				// not raised while this holds. Begin and End calls must be paired, as the counter
				// is not clamped.
				return (m_nSuspendStructuralChanges > 0) || this.EventsDisabled;
			}
		}
		#endregion

		#region XML Serialization

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
			// The Columns element is handed to the column collection. Structural changes are
			// suspended during the read so columns created from XML raise no PropertyDescriptor
			// events, and the finally keeps the counter balanced when reading fails.
			r.AddCustomHandler("Columns", m_Columns.ReadXml);
			BeginSuspendStructuralChanges();
			try
			{
				r.ReadElements(base.ReadXml);
			}
			finally
			{
				EndSuspendStructuralChanges();
			}
		}

		protected bool SerializeColumns { get; set; }

		public override void WriteXml(XmlWriter writer)
		{
			// Columns are written after the base properties, without a type attribute, and only
			// while SerializeColumns is true, which the constructor sets.
			var w = new LTXmlWriterHelper(writer);
			// Basisklasse schreiben...
			w.WriteBaseClass(base.WriteXml);
			if (this.SerializeColumns)
			{
				w.Write("Columns", m_Columns, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
			}
		}

		#endregion

		#region Cleanup

		public override void Dispose()
		{
			// Base disposal runs first; then event handlers are dropped so no listener is called
			// afterwards, and the columns and named indexes are disposed.
			base.Dispose();
			ListChanged = null;
			ExtendedListChanged = null;
			m_Columns.Dispose();
			m_Index.Dispose();
		}

		#endregion

		#region InitEngineHandling

		public virtual void BeginInit()
		{
			// While the counter is above 0, FireListChanged drops events and InterceptListChanged
			// sees Initializing true. Calls must be paired with EndInit, which decrements even if
			// InternalEndInit throws; nothing is raised when the count returns to 0.
			Interlocked.Increment(ref m_Initializing);
			InternalBeginInit();
		}

		public virtual void EndInit()
		{
			try
			{
				InternalEndInit();
			}
			finally
			{
				var n = Interlocked.Decrement(ref m_Initializing);
			}
		}

		/// <summary>
		/// BeginSetValue/EndSetValue umschließen die öffentliche Manipulation an einem Wert, genauer "DataSource.GetDataFromInnerList"
		/// </summary>
		protected internal virtual void BeginSetValue(ExtendedListChangedEventArgs e)
		{
			// While this counter is above 0, InvalidateSort and InvalidateFilter leave the indexes
			// dirty, and OnInnerListItemChanged does not dirty an active filter. Identity sources
			// get the given args raised before the write.
			Interlocked.Increment(ref m_SettingValue);
			if ((e != null) && HasIdentity)
			{
				FireExtendedListChanged(e);
			}
		}

		/// <summary>
		/// BeginSetValue/EndSetValue umschließen die öffentliche Manipulation an einem Wert, genauer "DataSource.GetDataFromInnerList"
		/// </summary>
		protected internal virtual void EndSetValue(ExtendedListChangedEventArgs e)
		{
			// The counter is clamped at 0 when an unpaired End drives it lower. For identity
			// sources, the same args object is re-typed to AfterItemChanged and raised again.
			Int32 nNewValue = Interlocked.Decrement(ref m_SettingValue);
			if (nNewValue <= 0)
			{
				m_SettingValue = 0;
			}
			if ((e != null) && HasIdentity)
			{
				e.ExtendedListChangedType = ExtendedListChangedType.AfterItemChanged;
				FireExtendedListChanged(e);
			}
		}
		#endregion

		#region "Primary Keys"
		public abstract string[] PrimaryKey { get; set; }

		protected internal abstract bool HasIdentity { get; }

		public abstract bool IsRootIdentity { get; }

		public virtual bool HasPrimaryKey
		{
			get
			{
				// Relies on PrimaryKey never being null; an empty array means no key.
				return (this.PrimaryKey.Length != 0);
			}
		}

		public virtual bool IsPrimaryKey(string columnName)
		{
			// Exact, case-sensitive comparison against each key name.
			foreach (var key in this.PrimaryKey)
			{
				if (key == columnName)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Performancemonitoring
		protected internal IPerformanceMonitor GetPerformanceMonitor()
		{
			// Looked up once and kept for the life of the source.
			if (m_perfMon != null)
				return m_perfMon;
			m_perfMon = PerformanceMonitorHelper.GetPerformanceMonitor(this);
			return m_perfMon;
		}

		protected PerformanceMonitorAction BeginPerformanceAction(string s)
		{
			var a = new PerformanceMonitorAction(s);
			a.Begin();
			return a;
		}

		protected void EndPerformanceAction(PerformanceMonitorAction a)
		{
			// Actions that would not report are dropped without End. When a caption exists and the
			// action has a name, the source's type name is appended if the monitor is missing or
			// asks for anonymous captions, and the caption otherwise. For example, an action on a
			// source of type X becomes "name (X)".
			if (a == null || !a.WouldReport)
				return;
			a.ReportToMonitor = GetPerformanceMonitor();
			if ((this.Caption != null) && !string.IsNullOrEmpty(a.Name))
			{
				if (a.ReportToMonitor?.UseAnonymousCaptions ?? true)
				{
					a.Name += " (" + this.GetType().Name + ")";
				}
				else
				{
					a.Name += " (" + this.Caption + ")";
				}
			}
			a.End();
		}
		#endregion

		IPerformanceMonitor m_perfMon = null;

		#region Private Data

		/// <summary>
		/// Maps an outer position to a position in the filtered list.
		/// </summary>
		protected ReferenceIndex m_SortIndex;
		/// <summary>
		/// Maps a filtered position to an inner index, keeping inner order.
		/// </summary>
		protected ReferenceIndex m_FilterIndex;
		/// <summary>
		/// Maps an inner index to its outer position; enabled only while sort or filter is.
		/// </summary>
		protected ReferenceIndex m_ReverseIndex2;
		protected bool m_ListChanging;

		private Int64 _currentInvalidateCnt = 0;

		/// <summary>
		/// Cached outer count; -1 means stale.
		/// </summary>
		protected int m_LastCount;
		protected bool m_ReadOnly;
		/// <summary>
		/// Number of open BeginInit calls.
		/// </summary>
		protected int m_Initializing;
		/// <summary>
		/// Number of open BeginSetValue calls.
		/// </summary>
		protected int m_SettingValue;
		/// <summary>
		/// Nesting depth of batch updates; returning to 0 commits.
		/// </summary>
		protected int m_BatchUpdateRunning;
		/// <summary>
		/// Above 0 while OnCommitDataBatchUpdate runs its commit.
		/// </summary>
		private int m_nComittingDataBatchUpdate;
		#endregion

		#region Events for row
		public abstract void AutoGenerateColumns(Object innerDataSource);
		public abstract void AutoGenerateColumns();
		#endregion

		#region XmlSerialization - private



		/// <summary>
		/// Setzt im Falle von Datenquellen mit "inneren Datenquellen" eine rekursive Informationskette der inneren 
		/// Datenquelle auf.
		/// 
		/// Dies hat den Sinn, dass beim Setzen einer Eigenschaft der aktuell äußeren Datenquelle die Eigenschaft 
		/// ebenfalls in der inneren Datenquelle (statisch üblicher Weise) abgelegt wird. So liefert auch die 
		/// innere Datenquelle dann den gesetzten Wert, was in ihrer Implementierung erwartet ist.
		/// </summary>
		protected abstract void SyncInnerDataSourceSettings();
		#endregion

		#region IExtendedBindingList-Events

		public event EventHandler<ExtendedListChangedEventArgs> ExtendedListChanged;

		/// <summary>
		/// Set by SetDirty after a removal and cleared by InternalRowCollection when it reloads its
		/// count, or by FireResetList. Together with the sort and filter dirty flags, it decides in
		/// OnCommitDataBatchUpdate whether a commit is needed.
		/// </summary>
		bool m_Dirty;
		protected virtual bool IsDirty
		{
			get
			{
				return m_Dirty || m_SortIndex.IsDirty || m_FilterIndex.IsDirty;
			}
		}
		protected void SetDirty()
		{
			m_Dirty = true;
			this.DataBatchUpdateChangeTracking.SetChanged();
		}

		protected void VerifyInternalIndizies2()
		{
			// The count cache is reset first, so Count really walks the index chain instead of
			// answering from m_LastCount.
			this.ResetLastCount();
			// Dieser Funktionsaufruf dient dazu, dass die inneren Indizes angelegt werden, sofern noch nicht vorhanden.
			// Ergebnis ist ohne Bedeutung
			int n2 = this.InternalCount + this.Count;
			n2 = ReverseIndexCount;
		}

		protected virtual ExtendedListChangedEventArgs UpdateExtendedListChangedArgs(object sender, ExtendedListChangedEventArgs eInner)
		{
			// A null inner args object gives null, which FireExtendedListChanged then passes on.
			if (eInner == null)
				return null;
			this.ResetLastCount();
			// Zeilen in Clone rauskopieren
			ExtendedListChangedEventArgs eOuter = eInner.Clone();
			// RowIndex umrechnen --> neuer Index via Indizes oder -1
			if (eInner.RowIndex > -1)
			{
				VerifyInternalIndizies2();
				// A dirty reverse index, or a row that is not visible, also yields -1.
				eOuter.RowIndex = CalcReverseIndex(sender, eInner.RowIndex);
			}
			// PropertyDescriptor neu zuordnen...
			if (eInner.PropertyDescriptor != null)
			{
				Column column = GetOuterColumnFromInnerColumn(sender, eInner.PropertyDescriptor);
				if (column != null)
				{
					// Without a matching outer column, the inner descriptor is kept.
					eOuter.PropertyDescriptor = column.PropertyDescriptor;
				}
			}
			// Auf jeden Fall neues Clone zurückgeben
			return eOuter;
		}

		protected internal void FireExtendedListChanged(ExtendedListChangedEventArgs e)
		{
			// Only disabled events suppress this; unlike ListChanged, it is also raised during
			// initialization and from inside handlers.
			if (this.EventsDisabled)
				return;
			if (ExtendedListChanged != null)
				ExtendedListChanged(this, e);
		}

		bool _ListChanged = false;
		protected void BeginListChanged(ListChangedEventArgs e)
		{
			// Guard pair for subclasses: a second Begin before End throws a RecursionException.
			// End does not check that Begin ran.
			if (_ListChanged)
				throw new RecursionException("161023122011: ListChanged Recursive call detected");
			_ListChanged = true;
		}

		protected void EndListChanged(ListChangedEventArgs e)
		{
			_ListChanged = false;
		}

		bool _ExtendedListChanged = false;
		ExtendedListChangedType _lastExtendedListChangedType;
		protected void BeginExtendedListChanged(ExtendedListChangedEventArgs e)
		{
			// Nesting is rejected only when the nested event has the same type as the last one
			// begun, so a CommitItemChanged inside a BeforeItemChanged passes while a second
			// BeforeItemChanged throws.
			if (_ExtendedListChanged && (_lastExtendedListChangedType == e.ExtendedListChangedType))
				throw new RecursionException("160923122011 ExtendedListChanged Recoursive call detected");
			_ExtendedListChanged = true;
			_lastExtendedListChangedType = e.ExtendedListChangedType;
		}

		protected void EndExtendedListChanged(ExtendedListChangedEventArgs e)
		{
			_ExtendedListChanged = false;
		}

		/// <summary>
		/// Number of open DisableEvents calls; events are disabled while it is above 0.
		/// </summary>
		int _EventsDisabledRefCnt;

		protected bool EventsDisabled
		{
			get
			{
				return _EventsDisabledRefCnt > 0;
			}
		}

		protected void InternalDisableEvents()
		{
			Interlocked.Increment(ref _EventsDisabledRefCnt);
		}

		protected void InternalEnableEvents()
		{
			Interlocked.Decrement(ref _EventsDisabledRefCnt);
		}

		public void DisableEvents()
		{
			InternalDisableEvents();
		}

		public void EnableEvents()
		{
			InternalEnableEvents();
			// Only the call that brings the count back to 0 invalidates everything and raises an
			// Invalidate extended event; no ListChanged Reset is raised. The internal variant does
			// neither.
			if (_EventsDisabledRefCnt == 0)
			{
				InvalidateAll();
			}
		}

		public void InvalidateAll()
		{
			Invalidate();
			FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.Invalidate));
		}

		protected virtual void OnBeforeItemAdded(object sender, ExtendedListChangedEventArgs e)
		{
			// Each of these forwarding handlers translates row index and descriptor from the inner
			// source to this one before re-raising.
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnCommitItemAdded(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnAfterItemAdded(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnBeforeRemove(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnCommitRemove(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnBeforeItemChanged(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnCommitItemChanged(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnAfterItemChanged(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnBeforePropertyAdded(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnAfterPropertyAdded(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnBeforePropertyChanged(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnAfterPropertyChanged(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnBeforePropertyRemoved(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnAfterPropertyRemoved(object sender, ExtendedListChangedEventArgs e)
		{
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnInvalidate(object sender, ExtendedListChangedEventArgs e)
		{
			// Invalidates locally and forwards the inner args unchanged.
			Invalidate();
			FireExtendedListChanged(e);
		}

		protected virtual void OnRowStateChanged(object sender, ExtendedListChangedEventArgs e)
		{
			// Root identity sources do not forward row state changes from inner sources.
			if (IsRootIdentity)
				return;
			ExtendedListChangedEventArgs eOuter = UpdateExtendedListChangedArgs(sender, e);
			FireExtendedListChanged(eOuter);
		}

		protected virtual void OnDataRefresh(object sender, ExtendedListChangedEventArgs e)
		{
			// Forwarded untranslated.
			FireExtendedListChanged(e);
		}
		#endregion

		#region IExtendedBindingList-Aktionen

		public bool BatchUpdateRunning
		{
			get
			{
				return m_BatchUpdateRunning > 0;
			}
		}
		/// <summary>
		/// Global switch for tracing batch update depth on begin and end.
		/// </summary>
		public static bool TraceBatchUpdateCount
		{
			get;
			set;
		}

		protected void OnBeginDataBatchUpdate(object sender, ExtendedListChangedEventArgs e)
		{
			// The trace line takes the first eight characters of Name and so expects a name at
			// least that long.
			if (TraceBatchUpdateCount)
			{
				Trace.TraceInformation(
					"DataBatchUpdateCount: [+] {0} ({1}):\t{2}->{3} ({4})",
					this.Caption,
					this.Name.Substring(0, 8),
					m_BatchUpdateRunning,
					m_BatchUpdateRunning + 1,
					this.GetType().Name);
			}
			// Entering the outermost level clears change tracking, so OnCommitDataBatchUpdate
			// later sees only changes made during this batch. If a handler throws, the depth is
			// taken back before rethrowing, so a failed Begin needs no End.
			Int32 res = Interlocked.Increment(ref m_BatchUpdateRunning);
			if (res == 1)
			{
				this.DataBatchUpdateChangeTracking.ResetChanged();
			}
			try
			{
				FireExtendedListChanged(e);
			}
			catch (Exception)
			{
				Int32 erg = Interlocked.Decrement(ref m_BatchUpdateRunning);
				throw;
			}
		}

		public bool ComittingDataBatchUpdate
		{
			get
			{
				return m_nComittingDataBatchUpdate > 0;
			}
		}
		protected virtual void OnCommitDataBatchUpdate()
		{
			// Pending removals are committed first. When the source is dirty or is the root
			// identity, a pending new row is ended, and if that fails the error is reported and
			// the row cancelled instead. A Reset follows only when change tracking saw a change
			// during the batch.
			InternalCommitRemove();
			if (IsDirty || IsRootIdentity)
			{
				m_nComittingDataBatchUpdate++;
				try
				{
					try
					{
						InternalEndNew();
					}
					catch (Exception ex)
					{
						TraceHelper.TraceAndReportError(ex);
						InternalCancelNew();
					}
					if (this.DataBatchUpdateChangeTracking.HasChanged())
					{
						Reset();
					}
				}
				finally
				{
					m_nComittingDataBatchUpdate--;
				}
			}
		}

		protected void OnEndDataBatchUpdate(object sender, ExtendedListChangedEventArgs e)
		{
			if (TraceBatchUpdateCount)
			{
				Trace.TraceInformation(
					"DataBatchUpdateCount: [-] {0} ({1}):\t{2}->{3} ({4})",
					this.Caption,
					this.Name.Substring(0, 8),
					m_BatchUpdateRunning,
					m_BatchUpdateRunning - 1,
					this.GetType().Name);
			}
			this.ResetLastCount();
			// Only the step to 0 commits and then clears change tracking: Begin, Begin, End, End
			// moves the depth 1, 2, 1, 0, and only the last End commits. A negative depth asserts,
			// throws when debug features are on, and is otherwise set back to 0. The end event is
			// forwarded after the commit.
			Int32 res = Interlocked.Decrement(ref m_BatchUpdateRunning);
			if (res == 0)
			{
				this.OnCommitDataBatchUpdate();
				this.DataBatchUpdateChangeTracking.ResetChanged();
			}
			else if (res < 0)
			{
				TraceHelper.Assert("7763985960 BatchUpdateRunning<0", false);
				if (BriveVik.Common.GlobalConfig.DebugFeatures)
				{
					throw new Exception("7763985960 BatchUpdateRunning<0");
				}
				else
				{
					m_BatchUpdateRunning = 0;
				}
			}
			FireExtendedListChanged(e);
		}

		void IExtendedBindingListHandler.HandleBeginBatchUpdate()
		{
			this.InternalBeginDataBatchUpdate();
		}

		void IExtendedBindingListHandler.HandleEndBatchUpdate()
		{
			this.InternalEndDataBatchUpdate();
		}

		protected abstract void InternalBeginDataBatchUpdate();
		protected abstract void InternalEndDataBatchUpdate();

		public void BeginDataBatchUpdate()
		{
			((IExtendedBindingListHandler)this).HandleBeginBatchUpdate();
		}

		public void EndDataBatchUpdate()
		{
			((IExtendedBindingListHandler)this).HandleEndBatchUpdate();
		}

		public bool DataBatchUpdateRunning
		{
			get
			{
				return BatchUpdateRunning;
			}
		}
		#endregion

		#region Filter

		/// <summary>
		/// Records whether anything changed since the outermost batch update began;
		/// FireListChanged, SetDirty and dirtying sort or filter set it.
		/// </summary>
		protected DataBatchUpdateChangeTracking DataBatchUpdateChangeTracking
		{
			get
			{
				return _changeTracking;
			}
		}
		private DataBatchUpdateChangeTracking _changeTracking = new DataBatchUpdateChangeTracking();

		protected void SetDirtyFilter()
		{
			// A disabled filter has nothing to mark, so it does not count as a change.
			if (m_FilterIndex.Enabled)
			{
				m_FilterIndex.SetDirty(null);
				this.DataBatchUpdateChangeTracking.SetChanged();
			}
		}

		protected void InvalidateFilter()
		{
			// Invalidates at once only during Reset, or outside batch updates and value writes;
			// otherwise the filter stays dirty, so many writes in one batch do not refilter after
			// each.
			if (Resetting || (!BatchUpdateRunning && (m_SettingValue <= 0)))
			{
				m_FilterIndex.Invalidate();
			}
		}

		/// <summary>
		/// While set, OnInnerListItemDeleted raises no event; FireResetList clears it.
		/// </summary>
		protected bool m_RemovingRow;

		/// <summary>
		/// Top of the chain used for every outer lookup; it starts at the sort entry.
		/// </summary>
		protected IndexChainEntry m_IndexChain;
		protected IndexChainEntry m_SortIndexChain;
		protected IndexChainEntry m_FilterIndexChain;

		public virtual String FilterExpression
		{
			get
			{
				// The stored text is converted for display through a temporary filter row; no
				// filter reads as an empty string.
				if (string.IsNullOrEmpty(m_FilterExpression))
				{
					return String.Empty;
				}
				using (var r = this.CreateFilterRow())
				{
					return r.PatchExpressionForExternalRepresentation(m_FilterExpression);
				}
			}
			set
			{
				// Assigning the same text does nothing. Otherwise any pending new row is ended and
				// the old filter removed, before the new text is converted to internal form and
				// parsed into m_Expression. A parse error is rethrown with the parser's message
				// and an inner exception whose message is the converted expression; the filter
				// then stays off. The finally resets the list on every path, including an empty
				// value.
				if (m_FilterExpression == value)
				{
					return;
				}
				this.InternalEndNew();
				try
				{
					m_FilterIndex.Enabled = false;
					m_FilterExpression = string.Empty;
					m_Expression = null;
					if (string.IsNullOrEmpty(value))
					{
						return;
					}
					using (var r = this.CreateFilterRow())
					{
						var expression = r.PatchExpressionForInternalRespresentation(value);
						try
						{
							m_Expression = FilterDynamicExpression.ParseLambda(
								r, typeof(bool), expression);
						}
						catch(Exception ex)
						{
							Exception ex2 = new Exception(expression, ex);
							Exception ex3 = new Exception(ex.Message, ex2);
							throw ex3;
						}
					}
					m_FilterExpression = value;
					m_FilterIndex.Enabled = true;
				}
				finally
				{
					this.Reset();
				}
			}
		}

		string IInternalFilterExpression.InternalFilterExpression
		{
			get
			{
				// Exposes the text as assigned, without the conversion the public getter applies.
				return this.m_FilterExpression;
			}
		}

		public virtual FilterRow CreateFilterRow()
		{
			return new FilterRow(this);
		}

		bool IDataSourceFilter.IsCalculatingFilter
		{
			get
			{
				return _IsCalculatingFilter;
			}
		}
		/// <summary>
		/// m_Expression holds the parsed predicate and m_FilterExpression the text as assigned; the
		/// internal form is only used for parsing.
		/// </summary>
		protected LambdaExpression m_Expression;
		protected string m_FilterExpression;
		/// <summary>
		/// True while OnFilter evaluates rows; readable through IDataSourceFilter.
		/// </summary>
		bool _IsCalculatingFilter = false;
		/// <summary>
		/// Kept after a rebuild and disposed at the start of the next one.
		/// </summary>
		FilterRow _CurrentFilterRow = null;

		void m_FilterIndex_CreateIndex(object sender, EventArgs e)
		{
			OnFilter();
		}

		protected virtual void OnFilter()
		{
			// Rebuilds the filter index by evaluating the compiled expression on every position of
			// the level below, which at the chain's end means every inner row in inner order. Rows
			// that throw or leave an error on the filter row are excluded, and a missing column
			// aborts. Matches are added only after the loop, so an abort or failed compile leaves
			// the index empty. For example, with inner rows 0 to 4 matching at 1 and 3, the index
			// maps 0 to 1 and 1 to 3.
			this.m_FilterIndex.Capacity = 0;
			if (_CurrentFilterRow != null)
			{
				if (_CurrentFilterRow != null) ((IDisposable)_CurrentFilterRow).Dispose();
				_CurrentFilterRow = null;
			}
			if (m_Expression == null)
			{
				return;
			}
			int nStart = Environment.TickCount;
			Delegate func = null;
			try
			{
				func = m_Expression.Compile();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError("FilterRow", ex);
				return;
			}
			int found = 0;
			int c = m_FilterIndexChain.GetNextCount();
			_CurrentFilterRow = this.CreateFilterRow();
			List<Int32> lFilteredIndizes = new List<int>(c);
			var perf = this.BeginPerformanceAction("Erstellen eines Index für den Filter");
			// Bewusste Überprüfungsmöglichkeit zur Bestimmung ob ggf. Rekursionen stattfinden
			// Checken, dass das DataRow-Objekt zum auswerten der Ausdrücke nicht auch aus
			// der Rekursion heraus aufgerufen wird!
			this._IsCalculatingFilter = true;
			try
			{
				for (int i = 0; i < c; i++)
				{
					// Zeile holen
					int index = m_FilterIndexChain.GetNextIndex(i);
					var l = this.GetInnerRow(index, -1);
					_CurrentFilterRow.Row = l;
					bool res = false;
					try
					{
						res = ((IScriptingContextFilterExecutor)_CurrentFilterRow).ExecuteFilter(func);
						// Testen ob ein schwerwiegender Fehler beim Zugriff auf Spalten stattgefunden hat: 
						//   notwendige Spalten nicht vorhanden
						if (_CurrentFilterRow.CurrentException is ColumnNotFoundException)
						{
							TraceHelper.TraceError("FilterRow", _CurrentFilterRow.CurrentException);
							return;
						}
						if (!string.IsNullOrEmpty(_CurrentFilterRow.CurrentError))
						{
							res = false;
						}
					}
					catch
					{
					}
					if (res)
					{
						lFilteredIndizes.Add(index);
						found++;
					}
				}
			}
			finally
			{
				this._IsCalculatingFilter = false;
			}
			// Gefundene Elemente in Index übernehmen
			for (int i = 0; i < lFilteredIndizes.Count; i++)
			{
				m_FilterIndex.Add(i, lFilteredIndizes[i]);
			}
			this.EndPerformanceAction(perf);
		}
		#endregion

		#region IList implementation
		int IList.Add(object value)
		{
			// Rows can only be added through AddNew.
			throw new NotSupportedException();
		}

		void IList.Clear()
		{
			ThrowOnInvalidInnerList();
			ThrowIfReadOnly();
			throw new NotImplementedException();

		}

		bool IList.Contains(object value)
		{
			return Contains(value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf(value);
		}

		void IList.Insert(int index, object value)
		{
			ThrowOnInvalidInnerList();
			ThrowIfReadOnly();
			throw new NotImplementedException();
		}

		bool IList.IsFixedSize
		{
			// Size is reported as fixed whenever the source is read-only.
			get { return ReadOnly; }
		}

		bool IList.IsReadOnly
		{
			get { return ReadOnly; }
		}

		void IList.Remove(object value)
		{
			ThrowOnInvalidInnerList();
			ThrowIfReadOnly();
			if (!this.AllowRemove)
				throw new NotSupportedException();
			(this as IList).RemoveAt(RowIndexFromRow(value));
		}

		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		public void RemoveAt(int outerIndex)
		{
			// Needs an open batch update, because removals are committed when the outermost batch
			// ends. If the removed position is the pending AddNew row, the new row is cancelled
			// instead and nothing is removed; a pending row elsewhere is ended first. After
			// InternalRemoveAt the source is marked dirty, so the batch-end commit runs.
			ThrowOnInvalidInnerList();
			ThrowIfReadOnly();
			if (!this.AllowRemove)
			{
				throw new RowDeleteRejectedException(Resources.DeleteInTableNotAllowed);
			}
			if (this.m_BatchUpdateRunning <= 0)
			{
				throw new InvalidOperationException("161508122011 RemoveAt ohne DataBatchUpdate");
			}
			if (this.m_AddNewIndex > -1)
			{
				if (this.m_AddNewIndex != outerIndex)
				{
					InternalEndNew();
				}
				else
				{
					InternalCancelNew();
					return;
				}
			}
			InternalRemoveAt(outerIndex);
			SetDirty();
		}

		protected abstract void InternalRemoveAt(int outerIndex);

		public void CommitRemove()
		{
			// Commits pending removals without waiting for the end of the batch update.
			this.InternalCommitRemove();
		}

		protected abstract void InternalCommitRemove();


		object IList.this[int rowIndex]
		{
			get
			{
				return this[rowIndex];
			}
			set
			{
				// Reaches the public row indexer, whose setter throws NotSupportedException.
				this[rowIndex] = value;
			}
		}
		#endregion

		#region ICollection implementation
		void ICollection.CopyTo(Array array, int index)
		{
			// Copies the outer rows in view order starting at index; the array must have room for
			// Count elements from there.
			ThrowOnInvalidInnerList();
			foreach (object o in (this as IEnumerable<object>))
			{
				array.SetValue(o, index);
				index++;
			}
		}

		int ICollection.Count
		{
			get { return Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return null; }
		}
		#endregion

		#region IEnumerable implementation
		IEnumerator<object> IEnumerable<object>.GetEnumerator()
		{
			// Count is re-read at each step, so rows added or removed during enumeration move the
			// loop's end.
			for (int i = 0; i < Count; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return (this as IEnumerable<object>).GetEnumerator();
		}
		#endregion

		#region ITypedList implementation
		protected internal virtual void ResetPropertyDescriptorCollection()
		{
			// Drops the cached descriptor collection so GetItemProperties rebuilds it from Columns
			// on the next call.
			m_PropertyDescriptorCollection = null;
		}

		public void ResetAllPropertyDescriptors()
		{
			// Resets each column but leaves the cached descriptor collection in place.
			foreach (Column column in this.Columns)
			{
				column.Reset();
			}
		}

		private PropertyDescriptorCollection m_PropertyDescriptorCollection;
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Built from the columns on the first call and cached; listAccessors are ignored, so
			// no child list properties are offered.
			if (m_PropertyDescriptorCollection == null)
			{
				List<PropertyDescriptor> l = new List<PropertyDescriptor>();
				foreach (Column c in this.Columns)
				{
					l.Add(c.PropertyDescriptor);
				}
				m_PropertyDescriptorCollection = new PropertyDescriptorCollection(l.ToArray());
			}
			return m_PropertyDescriptorCollection;
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			// The caption serves as the list name.
			return this.Caption;
		}
		#endregion

		#region IBindingListView implementation

		void IBindingListView.ApplySort(ListSortDescriptionCollection sorts)
		{
			throw new NotImplementedException();
		}

		string IBindingListView.Filter
		{
			// Maps onto FilterExpression, including its Reset on change; RemoveFilter assigns
			// null.
			get
			{
				return FilterExpression;
			}
			set
			{
				FilterExpression = value;
			}
		}

		void IBindingListView.RemoveFilter()
		{
			FilterExpression = null;
		}

		ListSortDescriptionCollection IBindingListView.SortDescriptions
		{
			get { throw new NotImplementedException(); }
		}

		bool IBindingListView.SupportsAdvancedSorting
		{
			get { return false; }
		}

		bool IBindingListView.SupportsFiltering
		{
			get { return _SupportsFiltering; }
		}
		/// <summary>
		/// Only reported to binding clients; FilterExpression is applied whatever its value.
		/// </summary>
		protected bool _SupportsFiltering = true;
		public bool SupportsFiltering
		{
			get { return _SupportsFiltering; }
			set { _SupportsFiltering = value; }
		}

		#endregion

		#region IBindingList implementation

		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			AddIndex(property);
		}

		object IBindingList.AddNew()
		{
			return AddNew();
		}

		bool IBindingList.AllowEdit
		{
			get { return AllowEdit; }
		}

		bool IBindingList.AllowNew
		{
			get { return AllowNew; }
		}

		bool IBindingList.AllowRemove
		{
			get { return AllowRemove; }
		}

		protected virtual void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			// Ignored when sorting is switched off. A column missing from Columns throws, and the
			// same column and direction do nothing. Otherwise any pending new row is ended before
			// the sort changes, and Reset invalidates the sort index with rebuilding allowed.
			if (!this._SupportsSorting)
			{
				return;
			}
			if (!Columns.Contains(property.Name))
			{
				throw new InvalidOperationException("DataSource does not contain column");
			}
			if ((m_SortColumnName == property.Name) && (m_SortDirection == direction))
			{
				return;
			}
			InternalEndNew();
			m_SortColumnName = property.Name;
			m_SortDirection = direction;
			SetDirtySort();
			Reset();
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			ApplySort(property, direction);
		}

		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			return Find(property, key);
		}

		bool IBindingList.IsSorted
		{
			get // positions are sorted, not the underlying data
			{
				// Enabled only when SortColumnName names an existing column, as set by
				// SetDirtySort and InvalidateSort, and never while the sort index is being built.
				return m_SortIndex.Enabled;
			}
		}

		event ListChangedEventHandler IBindingList.ListChanged
		{
			add { ListChanged += value; }
			remove { ListChanged -= value; }
		}

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			// Removes the named index created by AddIndex or Find; unknown names are ignored.
			if (Index.Contains(property.Name))
			{
				Index.Remove(property.Name);
			}
		}

		void IBindingList.RemoveSort()
		{
			RemoveSort();
		}

		/// <summary>
		/// Die Richtung der Sortierung für die Spalte, die in SortColumnName angegeben ist.
		/// </summary>
		protected ListSortDirection m_SortDirection = ListSortDirection.Ascending;
		public ListSortDirection SortDirection
		{
			get
			{
				return m_SortDirection;
			}
			set
			{
				// Unlike ApplySort, this only marks the sort dirty; the new order shows after the
				// next Requery or Reset. Ignored when sorting is switched off.
				if (!this._SupportsSorting)
				{
					return;
				}
				if (m_SortDirection == value)
				{
					return;
				}
				m_SortDirection = value;
				SetDirtySort();
			}
		}

		/// <summary>
		/// Stellt die Sortierung wieder auf den initialen Zustand zurück.
		/// </summary>
		public void RemoveSort()
		{
			// Clears the sort column and runs Requery, whose dirty-sort check invalidates and
			// raises one Reset; does nothing when no sort is set.
			if (string.IsNullOrEmpty(SortColumnName))
			{
				return;
			}
			SortColumnName = null;
			SetDirtySort();
			Requery();
		}

		/// <summary>
		/// Die Spalte, nach der die DatenQuelle sortiert ist, im Fall "null" liegt keine Sortierung vor.
		/// </summary>
		protected string m_SortColumnName;

		public string SortColumnName
		{
			get
			{
				return m_SortColumnName;
			}
			set
			{
				// Like SortDirection, this only marks the sort dirty; a name missing from Columns
				// leaves the sort index disabled.
				if (!this._SupportsSorting)
				{
					return;
				}
				if (m_SortColumnName == value)
				{
					return;
				}
				m_SortColumnName = value;
				SetDirtySort();
			}
		}

		ListSortDirection IBindingList.SortDirection
		{
			get { return SortDirection; }
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get
			{
				// Null when no sort is set or the named column no longer exists.
				if (string.IsNullOrEmpty(SortColumnName))
				{
					return null;
				}
				else
				{
					var col = this.Columns[SortColumnName];
					if (col == null)
					{
						return null;
					}
					return col.PropertyDescriptor;
				}
			}
		}

		bool IBindingList.SupportsChangeNotification
		{
			get { return true; }
		}

		bool IBindingList.SupportsSearching
		{
			get { return true; }
		}

		/// <summary>
		/// Gates ApplySort, SortDirection and SortColumnName; while false they ignore changes.
		/// </summary>
		protected bool _SupportsSorting = true;
		public bool SupportsSorting
		{
			get
			{
				return _SupportsSorting;
			}
			set
			{
				_SupportsSorting = value;
			}
		}

		bool IBindingList.SupportsSorting
		{
			get
			{
				return _SupportsSorting;
			}
		}

		#endregion

		#region Reverse Index

		protected virtual void InvalidateReverseIndex()
		{
			// Marks the reverse index dirty and invalidates it; while it stays dirty,
			// CalcReverseIndex answers with its default value.
			m_ReverseIndex2.SetDirty(null);
			m_ReverseIndex2.Invalidate();
		}

		protected virtual int CalcReverseIndex(object sender, int index, int defaultValue = -1)
		{
			// With sort and filter off, the reverse index is disabled and inner and outer
			// positions are equal, so the index comes back unchanged. Otherwise a clean index
			// holding the inner row gives its outer position; a dirty index, or an inner row that
			// is filtered out, gives defaultValue, which is -1 unless passed.
			if (m_ReverseIndex2.Enabled)
			{
				if (!m_ReverseIndex2.IsDirty && m_ReverseIndex2.ContainsKey(index))
				{
					return m_ReverseIndex2[index];
				}
			}
			else
			{
				return index;
			}
			return defaultValue;
		}

		protected virtual int ReverseIndexCount
		{
			get
			{
				// With sort and filter off every inner row is visible, so the inner count is used.
				if (!m_ReverseIndex2.Enabled)
				{
					return this.InternalCount;
				}
				else
					return m_ReverseIndex2.Count;
			}
		}

		protected virtual void ReverseIndexAdd(object sender, int newIndex, int index)
		{
			// Nothing to keep in step while the reverse index is disabled.
			if (m_ReverseIndex2.Enabled)
			{
				m_ReverseIndex2.Add(newIndex, index);
			}
		}

		protected virtual void ReverseIndexRemove(object sender, int index)
		{
			if (m_ReverseIndex2.Enabled)
			{
				m_ReverseIndex2.RemoveAt(index);
			}
		}

		protected virtual void CreateReverseIndex(object sender)
		{
			// Walks every outer position and stores its inner index as key with the position as
			// value; filtered-out inner rows get no entry. For example, if outer 0 maps to inner 7
			// and outer 1 to inner 2, the reverse index holds 7 to 0 and 2 to 1. Capacity is sized
			// for all inner rows.
			if (!m_ReverseIndex2.Enabled)
			{
				return;
			}
			var perfAction = this.BeginPerformanceAction("Erstellen eines Index");
			int cInner = InternalCount;
			int cProgress = m_IndexChain.GetCount();
			m_ReverseIndex2.Capacity = cInner;
			for (var i = 0; i < cProgress; i++)
			{
				int index2 = m_IndexChain.GetIndex(i);
				m_ReverseIndex2.Add(index2, i);
			}
			this.EndPerformanceAction(perfAction);
		}

		void m_ReverseIndex_CreateIndex(object sender, EventArgs e)
		{
			CreateReverseIndex(sender);
		}
		#endregion

		#region Misc
		protected void InvalidateInnerRows()
		{
			InvalidateInnerRows(true);
		}

		protected virtual void InvalidateInnerRows(bool bInvalidateReverseIndex)
		{
			// Row caches and the count are always dropped. With true, the reverse index is also
			// invalidated, and sort and filter are invalidated under their usual batch rules;
			// OnRemovingInnerRow passes false because it has already adjusted the reverse index by
			// hand.
			ResetLastCount();
			m_Rows.Invalidate();
			m_InternalRows.Invalidate();
			if (bInvalidateReverseIndex)
			{
				InvalidateReverseIndex();
				InvalidateSort();
				InvalidateFilter();
			}
		}

		// Sorting

		protected bool m_AddingNewRow;

		protected void SetDirtySort()
		{
			// The sort index is switched on exactly when Columns contains SortColumnName;
			// otherwise outer positions follow filter order.
			m_SortIndex.Enabled = this.Columns.Contains(SortColumnName);
			m_SortIndex.SetDirty(null);
			this.DataBatchUpdateChangeTracking.SetChanged();
		}

		protected void InvalidateSort()
		{
			// Re-evaluates whether sorting applies, then invalidates under the same rules as
			// InvalidateFilter.
			m_SortIndex.Enabled = this.Columns.Contains(SortColumnName);
			if (Resetting || (!BatchUpdateRunning && (m_SettingValue <= 0)))
			{
				m_SortIndex.Invalidate();
			}
		}

		void m_SortIndex_CreateIndex(object sender, EventArgs e)
		{
			try
			{
				// The sort index is switched off while built, so chain lookups meanwhile return
				// filter order, and it is switched on only after a complete build; a missing
				// column or an exception leaves it off. Each filtered position is paired with its
				// value, the pairs sorted ascending and reversed for descending, and the index
				// maps sorted position to filtered position, not inner index. For example, values
				// C, A, B at filtered positions 0, 1, 2 give 0 to 1, 1 to 2 and 2 to 0.
				m_SortIndex.Enabled = false;
				var c = m_SortIndexChain.GetNextCount();
				m_SortIndex.Capacity = c;
				var pd = Columns[SortColumnName];
				if (pd == null)
				{
					return;
				}
				int nStart = Environment.TickCount;
				var perf = this.BeginPerformanceAction("Erstellen eines Index für die Sortierung");
				var sl = new List<__SortStruct>(c);
				object row;
				int index;
				for (int i = 0; i < c; i++)
				{
					index = m_SortIndexChain.GetNextIndex(i);
					row = this.GetInnerRow(index, -1);
					sl.Add(new __SortStruct(pd.PropertyDescriptor.GetValue(row), i));
				}
				sl.Sort();
				if (SortDirection == ListSortDirection.Descending)
					sl.Reverse();
				index = 0;
				foreach (var s in sl)
				{
					m_SortIndex.Add(index, s.objectIndex);
					index++;
				}
				m_SortIndex.Enabled = true;
				this.EndPerformanceAction(perf);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex);
			}
		}
		#endregion

		public static System.Collections.IList GetListFromObject(object dataSource)
		{
			// An IListSource is asked for its list first, so a DataTable yields its default view;
			// a plain IList is returned as is, and anything else gives null.
			if (dataSource is IListSource)
			{
				return ((IListSource)dataSource).GetList();
			}
			if (dataSource is System.Collections.IList)
			{
				return (IList)dataSource;
			}
			return null;
		}

		public static ITypedList GetTypedListFromObject(object dataSource)
		{
			IList theList = GetListFromObject(dataSource);
			// Expects the resolved list to implement ITypedList; the direct cast throws when it
			// does not.
			ITypedList typedList = (ITypedList)theList;

			return typedList;
		}

		public static IDataSource GetDataSourceFromObject(object dataSource)
		{
			// Null when the object cannot be resolved to a list, or the list is not an
			// IDataSource.
			return GetListFromObject(dataSource) as IDataSource;
		}

		/// <summary>
		/// One link of the outer-to-inner mapping: a disabled link passes positions through to
		/// Next, and the last link answers from the data source's inner rows. The GetNext methods
		/// skip this link's own index, which is what the builder of that index needs while filling
		/// it.
		/// </summary>
		protected class IndexChainEntry
		{
			protected ReferenceIndex m_Index;
			protected DataSourceBase m_DataSource;

			public IndexChainEntry(DataSourceBase dataSource, ReferenceIndex index, IndexChainEntry next)
			{
				m_DataSource = dataSource;
				m_Index = index;
				Next = next;
			}

			public IndexChainEntry Next { get; set; }

			public ReferenceIndex Index
			{
				get { return m_Index; }
			}

			public DataSourceBase DataSource
			{
				get { return m_DataSource; }
			}

			public virtual int GetIndex(int outerRowIndex)
			{
				if (!m_Index.Enabled)
				{
					if (Next != null)
						return Next.GetIndex(outerRowIndex);
					return outerRowIndex;
				}
				if (Next != null)
					return Next.GetIndex(m_Index[outerRowIndex]);
				return m_Index[outerRowIndex];
			}

			public virtual int GetCount()
			{
				// The first enabled index from this link downward decides the count, and links
				// below it are not consulted; with none enabled, the inner count is used.
				if (!m_Index.Enabled)
				{
					if (Next != null)
						return Next.GetCount();
					return m_DataSource.InternalCount;
				}
				return m_Index.Count;
			}

			public virtual object GetRow(int outerRowIndex)
			{
				if (!m_Index.Enabled)
				{
					if (Next != null)
						return Next.GetRow(outerRowIndex);
					return m_DataSource.InternalRow(outerRowIndex);
				}
				if (Next != null)
					return Next.GetRow(m_Index[outerRowIndex]);
				return m_DataSource.InternalRow(m_Index[outerRowIndex]);
			}

			public virtual object GetNextRow(int index)
			{
				if (Next != null)
					return Next.GetRow(index);
				return m_DataSource.InternalRow(index);
			}

			public virtual int GetNextIndex(int index)
			{
				if (Next != null)
					return Next.GetIndex(index);
				return index;
			}

			public virtual int GetNextCount()
			{
				if (Next != null)
					return Next.GetCount();
				return m_DataSource.InternalCount;
			}
		}

		class __SortStruct : IComparable
		{
			public object valSort;
			public int objectIndex;
			public __SortStruct(object valSort, int objectIndex)
			{
				this.valSort = valSort;
				this.objectIndex = objectIndex;
			}

			public virtual Int32 CompareTo(object obj)
			{
				// Null and DBNull are equal to each other and sort before every other value; all
				// other pairs go through the shared default comparer. Since descending order
				// reverses the sorted list, nulls then come last.
				__SortStruct other = (__SortStruct)obj;
				bool dbnull = ((valSort == DBNull.Value) || (valSort == null));
				bool dbnull2 = ((other.valSort == DBNull.Value) || (other.valSort == null));
				if (dbnull && dbnull2)
				{
					return 0;
				}
				else if (dbnull)
				{
					return -1;
				}
				else if(dbnull2)
				{
					return 1;
				}
				return BriveVik.Common.Comparison.DefaultComparer.Default.Compare(this.valSort, other.valSort);
			}
		}

		public class BatchUpdateSnapshot
		{
			public void TakeSnapshot(IEnumerable<DataSourceBase> datenquellen)
			{
			}

			public bool StateEqualsSnapshot(IEnumerable<DataSourceBase> datenquellen)
			{
				return true;
			}
		}
	}
}
