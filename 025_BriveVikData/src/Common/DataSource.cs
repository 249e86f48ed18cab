/*
 * Wraps any object implementing IList or IListSource as a row-based DataSourceBase whose rows are
 * DataSourceRow objects pointing back into that inner list. Assigning the inner data source
 * resolves it to an IList, subscribes to its ListChanged and ExtendedListChanged events, copies
 * caption and read-only state, then calls Reset and ResetColumns. Change events from the inner
 * list are dispatched into the base class handlers, always bracketed by Begin/End calls. Editing
 * rights, the primary key and committing or cancelling a new row are handed to whichever of the
 * inner source, the inner list or the row itself supports them. The inherited m_AddNewIndex marks
 * the pending new row and is cleared once that row is ended or cancelled.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Interfaces;
using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Common;

namespace BriveVik.Data.Common
{
	public class DataSource : DataSourceBase, ICancelAddNew
	{
		/// <summary>
		/// The object exactly as assigned, which may be an IListSource rather than a list;
		/// m_InnerList holds the IList resolved from it and is the one whose events are subscribed.
		/// </summary>
		protected object m_InnerDataSource;
		protected IList m_InnerList;

		#region Constructor
		public DataSource()
		{
		}

		/// <summary>
		/// Null is rejected here; use the parameterless constructor for an empty source. Columns
		/// are generated only after the setter has run, so the generator sees the new source.
		/// </summary>
		public DataSource(object innerDataSource, bool autoGenerateColumns)
			: this()
		{
			if (innerDataSource == null)
				throw new ArgumentNullException("innerDataSource");
			InnerDataSource = innerDataSource;
			if (autoGenerateColumns)
				AutoGenerateColumns();
		}
		#endregion

		#region RowType
		public override Type RowType
		{
			get
			{
				return typeof(DataSourceRow);
			}
		}
		#endregion

		#region HasIdentity
		protected internal override bool HasIdentity
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region IsRootIdentity
		public override bool IsRootIdentity
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region InnerDataSources
		public override IEnumerable<object> InnerDataSources
		{
			get
			{
				// Yields exactly one item, even when no inner data source is set (the item is then
				// null).
				yield return InnerDataSource;
			}
		}
		#endregion

		#region InnerDataSource
		public virtual object InnerDataSource
		{
			get
			{
				return m_InnerDataSource;
			}
			protected set
			{
				// Reference comparison: reassigning the same object does nothing, with no reset,
				// no event and no column change.
				if (m_InnerDataSource == value)
					return;

				#region Reset
				// Any other object is rejected here, before the old list is touched, so a failed
				// assignment leaves the old inner data source stored and still listened to.
				if (
					(value != null) &&
					(!(value is IList)) &&
					(!(value is IListSource))
					)
					throw new ArgumentException("InnerDataSource does not implement IList or IListSource");
				// The pending new row is cancelled while m_InnerList still points at the old list,
				// so the cancel reaches the list that created the row.
				InternalCancelNew();
				DetachInnerList(m_InnerList);
				// The null path skips SyncInnerDataSourceSettings, which starts with
				// ThrowOnInvalidInnerList and reads InnerList.IsReadOnly.
				if (value == null)
				{
					m_InnerDataSource = null;
					m_InnerList = null;
					Reset();
					OnInnerDataSourceChanged();
					return;
				}
				m_InnerDataSource = value;
				m_InnerList = GetListFromObject(value);
				// Events are attached before the settings sync and Reset, so changes raised during
				// them are already seen.
				AttachInnerList(m_InnerList);
				SyncInnerDataSourceSettings();
				#endregion

				Reset();
				OnInnerDataSourceChanged();
			}
		}
		#endregion

		#region ThrowIfDataBatchUpdateRunning
		protected virtual void ThrowIfDataBatchUpdateRunning(object dataSource)
		{
			// Assigning the source that is already set skips the check, matching the setter, which
			// ignores such an assignment.
			if (InnerDataSource != dataSource)
			{
				if (
					DataBatchUpdateRunning ||
					(
						(dataSource is IDataSource) &&
						(((IDataSource)dataSource).DataBatchUpdateRunning)
					)
					)
				{
					// The assertion always fires in this case, but the exception is thrown only
					// when GlobalConfig.DebugFeatures is on; otherwise the assignment continues.
					TraceHelper.Assert("8947637768 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.", false);
					if (GlobalConfig.DebugFeatures)
						throw new InvalidOperationException("8947637768 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.");
				}
			}
		}
		#endregion

		#region SetDataSource
		/// <summary>
		/// Order matters: the batch-update check runs first, then cached state is invalidated, then
		/// the setter swaps lists and resets.
		/// </summary>
		public void SetDataSource(object dataSource)
		{
			ThrowIfDataBatchUpdateRunning(dataSource);
			InvalidateAll();
			InnerDataSource = dataSource;
		}
		#endregion

		#region InnerListAsDataSource
		protected virtual IDataSource InnerListAsDataSource
		{
			get
			{
				// Resolution order: the source itself as IDataSource, then DataTable and DataView
				// are excluded outright, then the result of IListSource.GetList. GetList is called
				// again on each read of this property.
				if (m_InnerDataSource is IDataSource)
					return (IDataSource)m_InnerDataSource;
				if (
					(m_InnerDataSource is DataTable) ||
					(m_InnerDataSource is DataView)
					)
					return null;
				{
					IListSource ls = m_InnerDataSource as IListSource;
					if (ls != null)
					{
						object listData = ls.GetList();
						if (listData is IDataSource)
							return (IDataSource)listData;
					}
				}
				return null;
			}
		}
		#endregion

		#region InnerList
		public virtual IList InnerList
		{
			get { return m_InnerList; }
		}

		public ITypedList InnerTypedList
		{
			get { return m_InnerList as ITypedList; }
		}
		#endregion

		#region Events
		/// <summary>
		/// Called when the inner data source has been changed
		/// </summary>
		protected virtual void OnInnerDataSourceChanged()
		{
			ResetColumns();
		}

		/// <summary>
		/// Attach to events of the inner list
		/// </summary>
		protected virtual void AttachInnerList(IList list)
		{
			{
				// A list implementing both interfaces gets both handlers; DetachInnerList must
				// mirror these exact subscriptions.
				IBindingList bindingList = list as IBindingList;
				if (bindingList != null)
					bindingList.ListChanged += OnInnerListChanged;
			}
			{
				IExtendedBindingList extendedBindingList = list as IExtendedBindingList;
				if (extendedBindingList != null)
					extendedBindingList.ExtendedListChanged += OnInnerListExtendedChanged;
			}
		}

		/// <summary>
		/// Detach events of the inner list
		/// </summary>
		protected virtual void DetachInnerList(IList list)
		{
			{
				IBindingList bindingList = list as IBindingList;
				if (bindingList != null)
					bindingList.ListChanged -= OnInnerListChanged;
			}
			{
				IExtendedBindingList extendedBindingList = list as IExtendedBindingList;
				if (extendedBindingList != null)
					extendedBindingList.ExtendedListChanged -= OnInnerListExtendedChanged;
			}
		}
		#endregion

		#region IsInvalidInnerList
		protected override bool IsInvalidInnerList
		{
			get
			{
				return m_InnerList == null;
			}
		}
		#endregion

		#region IsInvalidInnerListRecursive
		protected override bool IsInvalidInnerListRecursive()
		{
			if (IsInvalidInnerList)
				return true;
			// When the inner list is itself a DataSourceBase, this source is also invalid whenever
			// that one cannot get data, so the check follows the chain of nested sources.
			DataSourceBase innerDataSource = InnerList as DataSourceBase;
			if (innerDataSource == null)
				return false;
			return !innerDataSource.CanGetData;
		}
		#endregion

		#region InternalIList
		/// <summary>
		/// Called when the list has started a batch update.
		/// </summary>
		protected override void InternalBeginDataBatchUpdate()
		{
			// If the inner list handles batch updates itself, the call is passed down and no event
			// is raised here; otherwise the begin event is raised on this source directly.
			IExtendedBindingListHandler batchUpdateHandler = InnerList as IExtendedBindingListHandler;
			if (batchUpdateHandler != null)
			{
				batchUpdateHandler.HandleBeginBatchUpdate();
				return;
			}
			OnBeginDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginBatchUpdate));
		}
		protected override void InternalEndDataBatchUpdate()
		{
			IExtendedBindingListHandler batchUpdateHandler = InnerList as IExtendedBindingListHandler;
			if (batchUpdateHandler != null)
			{
				batchUpdateHandler.HandleEndBatchUpdate();
				return;
			}
			OnEndDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.EndBatchUpdate));
		}
		#endregion

		#region OnInnerList
		protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
		{
			// Returns before BeginListChanged, so disabled events produce no Begin/End pair. The
			// finally makes EndListChanged run even when a handler throws.
			if (EventsDisabled) return;
			ThrowOnInvalidInnerList();
			BeginListChanged(e);
			try
			{
				// An ItemChanged without a property descriptor (a whole-row change) is not treated
				// as an item change; it falls through to the full Reset below, as do ItemMoved and
				// any other unlisted type.
				if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null)
				{
					OnInnerListItemChanged(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.ItemAdded)
				{
					OnInnerListItemAdded(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.ItemDeleted)
				{
					OnInnerListItemDeleted(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded)
				{
					OnInnerPropertyAdded(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
				{
					OnInnerPropertyDeleted(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
				{
					OnInnerPropertyChanged(sender, e);
					return;
				}
				if (e.ListChangedType == ListChangedType.Reset)
				{
					OnInnerListReset(sender, e);
					return;
				}
				Reset();
			}
			finally
			{
				EndListChanged(e);
			}
		}

		protected override void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
		{
			if (EventsDisabled) return;
			// Unlike OnInnerListChanged, an invalid inner list is ignored silently here instead of
			// going through ThrowOnInvalidInnerList.
			if (IsInvalidInnerList) return;
			BeginExtendedListChanged(e);
			try
			{
				// Each type is tested with an independent if; types not listed, such as
				// CommitItemAdded, only get the Begin/End bracket.
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemAdded)
					OnBeforeItemAdded(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemAdded)
					OnAfterItemAdded(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeRemove)
					OnBeforeRemove(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.CommitRemove)
					OnCommitRemove(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemChanged)
					OnBeforeItemChanged(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemChanged)
					OnAfterItemChanged(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyAdded)
					OnBeforePropertyAdded(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyAdded)
					OnAfterPropertyAdded(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyChanged)
					OnBeforePropertyChanged(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyChanged)
					OnAfterPropertyChanged(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyRemoved)
					OnBeforePropertyRemoved(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyRemoved)
					OnAfterPropertyRemoved(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.BeginBatchUpdate)
					OnBeginDataBatchUpdate(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.EndBatchUpdate)
					OnEndDataBatchUpdate(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.Invalidate)
					OnInvalidate(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.RowStateChanged)
					OnRowStateChanged(sender, e);
				if (e.ExtendedListChangedType == ExtendedListChangedType.DataRefresh)
					OnDataRefresh(sender, e);
			}
			finally
			{
				EndExtendedListChanged(e);
			}
		}
		#endregion

		#region RequeryInnerList
		protected override void RequeryInnerList()
		{
			// Only inner sources that resolve to IDataSource can be requeried; plain lists,
			// DataTable and DataView are skipped silently.
			if (InnerListAsDataSource == null)
				return;
			InnerListAsDataSource.Requery();
		}
		#endregion

		#region AutoGenerateColumns
		public override void AutoGenerateColumns(object innerDataSource)
		{
			// Existing columns are cleared first, so regenerating replaces the whole set rather
			// than appending.
			Columns.Clear();
			foreach (Column col in GetColumnGenerator().Generate(innerDataSource))
				Columns.Add(col);
		}

		public override void AutoGenerateColumns()
		{
			AutoGenerateColumns(InnerDataSource);
		}
		#endregion

		#region SyncInnerDataSourceSettings
		protected override void SyncInnerDataSourceSettings()
		{
			ThrowOnInvalidInnerList();
			// Sync Name
			IDataSource ids = InnerListAsDataSource;
			// An IDataSource caption wins over the ITypedList list name; when neither applies,
			// Caption keeps its previous value.
			if (ids != null)
				Caption = ids.Caption;
			else
				if (InnerTypedList != null)
					Caption = InnerTypedList.GetListName(null);
			
			// Sync ReadOnly
			ReadOnly = InnerList.IsReadOnly;
		}
		#endregion

		#region CreateRow
		protected override object CreateRow(int innerRowIndex)
		{
			// An index equal to Count is already out of range. Cached rows are invalidated before
			// throwing because the list has evidently shrunk. Negative indexes are not checked
			// here.
			if (innerRowIndex >= InnerList.Count)
			{
				InvalidateAll();
				throw new ArgumentOutOfRangeException("rowIndex>Count");
			}
			return new DataSourceRow(this, innerRowIndex);
		}
		#endregion

		#region GetInnerRow
		protected override object GetInnerRow(int innerRowIndex, int outerRowIndex)
		{
			// Set outerindex of outer row
			DataSourceRowBase row = (DataSourceRowBase)base.GetInnerRow(innerRowIndex, outerRowIndex);
			// When an outer index is known (not negative), it is stamped onto the row so that
			// RowIndexFromRow reports the outer position.
			if (row != null)
				if (outerRowIndex >= 0)
					row.RowIndex = outerRowIndex;
			return row;
		}
		#endregion

		#region Count
		/// <summary>
		/// Returns th number of rows in datasource
		/// </summary>
		public override int Count
		{
			get
			{
				// With no inner list the count is 0 without consulting the base class.
				if (InnerList == null)
					return 0;
				return base.Count;
			}
		}
		#endregion

		#region Editable Properties
		/// <summary>
		/// Indicates if data source ist read only or not.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				// Only switching editing on is checked; setting ReadOnly to true is always
				// accepted. A nested DataSourceBase is judged by its ReadOnly, an IBindingList by
				// AllowEdit, and a plain IList passes.
				if (!value)
				{
					if (InnerList is DataSourceBase)
					{
						if (((DataSourceBase)InnerList).ReadOnly)
							throw new InvalidOperationException("Baselist does not support editing");
					}
					else
						if ((InnerList is IBindingList) && (!((IBindingList)InnerList).AllowEdit))
							throw new InvalidOperationException("Baselist does not support editing");
				}
				base.ReadOnly = value;
			}
		}
		/// <summary>
		/// Does the datasource allow creating of new rows
		/// </summary>
		public override bool AllowNew
		{
			// Unlike AllowEdit and AllowRemove, this does not look at ReadOnly.
			get { return (InnerList is IBindingList) && ((IBindingList)InnerList).AllowNew; }
		}
		/// <summary>
		/// Does the DataSource allow editing of rows
		/// </summary>
		public override bool AllowEdit
		{
			get
			{
				if (ReadOnly)
					return false;
				return (InnerList is IBindingList) && ((IBindingList)InnerList).AllowEdit;
			}
		}
		/// <summary>
		/// Does DataSource allow removing of rows
		/// </summary>
		public override bool AllowRemove
		{
			get
			{
				if (ReadOnly)
					return false;
				return (InnerList is IBindingList) && ((IBindingList)InnerList).AllowRemove;
			}
		}
		#endregion

		#region InternalList
		protected internal override int InternalCount
		{
			get
			{
				if (InnerList != null)
					return InnerList.Count;
				return 0;
			}
		}
		protected internal override object InternalRow(int rowIndex)
		{
			// Indexes the inner list directly with no bounds check; rowIndex is an inner position.
			return InnerList[rowIndex];
		}
		#endregion

		#region InternalPropertyDescriptors
		/// <summary>
		/// Returns the property descriptors of the inner (source) list.
		/// If the inner list does not provide any information about the property descriptors, then null is returned.
		/// </summary>
		protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
		{
			get
			{
				// Null when the inner list is not an ITypedList.
				if (InnerTypedList != null)
					return InnerTypedList.GetItemProperties(null);
				return null;
			}
		}
		#endregion

		#region InternalGetRowIndex
		protected internal override int RowIndexFromRow(object outerRow)
		{
			if (outerRow == null)
				return -1;
			// Returns the outer position; InternalRowIndexFromRow below returns the inner one.
			// Rows of another type make this cast throw.
			return ((DataSourceRowBase)outerRow).RowIndex;
		}
		#endregion

		#region RowFromRow
		/// <summary>
		/// Given row must be from owner
		/// </summary>
		protected internal override object InternalRowFromRow(object outerRow)
		{
			// Unlike the index methods, a row of another type yields null instead of throwing.
			if ((outerRow == null) || (!(outerRow is DataSourceRow)))
				return null;
			return ((DataSourceRow)outerRow).InnerRow;
		}
		#endregion

		#region InternalRowIndexFromRow
		/// <summary>
		/// Given row must be from owner
		/// </summary>
		protected internal override int InternalRowIndexFromRow(object outerRow)
		{
			if (outerRow == null)
				return -1;
			return ((DataSourceRowBase)outerRow).InternalRowIndex;
		}
		#endregion

		#region ContainsRow
		protected internal override bool ContainsRow(object outerRow)
		{
			if (outerRow == null)
				return false;
			// Ownership is decided by reference: the row must name this exact instance as its data
			// source.
			return ((DataSourceRowBase)outerRow).DataSource == this;
		}
		#endregion

		#region InternalEditableCollection
		protected override object InternalAddNewInnerRow()
		{
			// Assumes the inner list is an IBindingList; AllowNew reports false for any other
			// list.
			return ((IBindingList)InnerList).AddNew();
		}
		
		protected override void InternalRemoveAt(int outerIndex)
		{
			// The outer index is translated to the inner position before removal; passing the
			// outer index straight through would remove a different item.
			int innerIndex = GetInnerIndex(outerIndex);
			InnerList.RemoveAt(innerIndex);
		}
		
		protected override void InternalCommitRemove()
		{
			// Only sources that resolve to IDataSource get a commit; for other lists the removal
			// done by RemoveAt is final.
			if (InnerListAsDataSource != null)
				((IExtendedBindingList)InnerListAsDataSource).CommitRemove();
		}
		#endregion

		#region InternalInit
		protected internal override void InternalBeginInit()
		{
			if (m_InnerList is ISupportInitialize)
				((ISupportInitialize)InnerList).BeginInit();
		}

		protected internal override void InternalEndInit()
		{
			if (m_InnerList is ISupportInitialize)
				((ISupportInitialize)InnerList).EndInit();
		}
		#endregion

		#region InternalEndNew
		/// <summary>
		/// Commits the pending row recorded in m_AddNewIndex through the ICancelAddNew
		/// implementation below.
		/// </summary>
		protected override void InternalEndNew()
		{
			if (this != null)
				((ICancelAddNew)this).EndNew(m_AddNewIndex);
		}
		#endregion

		#region InternalCancelNew
		protected override void InternalCancelNew()
		{
			if (this != null)
				((ICancelAddNew)this).CancelNew(m_AddNewIndex);
		}
		#endregion

		#region On InternalList
		protected override void OnInnerListRowAdded(object sender, int internalListIndex, int innerListIndex)
		{
			// Order of events: CommitItemAdded, then the standard ItemAdded, then AfterItemAdded
			// only when HasIdentity is true, which this class never reports, so only subclasses
			// overriding it raise that last event.
			FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.CommitItemAdded, null, internalListIndex));
			FireListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, internalListIndex));
			if (this.HasIdentity)
				FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.AfterItemAdded, null, internalListIndex));
		}
		#endregion

		#region PrimaryKey
		/// <summary>
		/// Returns the names of the primary key columns
		/// </summary>
		public override string[] PrimaryKey
		{
			get
			{
				ThrowOnInvalidInnerList();
				// Sources are tried in order and only the first match contributes. Each inner key
				// name is mapped to its outer column name, and names with no matching column are
				// dropped: a DataTable key of ID and Sub with only ID mapped yields just the outer
				// name of ID. With no key source the array is empty.
				List<string> result = new List<string>();
				// Order:
				// 1. Guess primarykey from inner datasource
				if (InnerDataSource is BriveVik.Data.Common.Interfaces.IPrimaryKey)
				{
					string[] primaryKeyColumns = ((IPrimaryKey)InnerDataSource).PrimaryKey;
					foreach (string name in primaryKeyColumns)
					{
						Column column = Columns.GetByInnerColumnName(name);
						if (column != null)
							result.Add(column.Name);
					}
				}
				// 2. Inner Datasource is a DataTable
				else if (InnerDataSource is DataTable)
				{
					DataColumn[] data = ((DataTable)InnerDataSource).PrimaryKey;
					foreach (DataColumn dataColumn in data)
					{
						Column column = Columns.GetByInnerColumnName(dataColumn.ColumnName);
						if (column != null)
							result.Add(column.Name);
					}
				}
				// 3. Inner List Object has the interface
				else if (InnerList is BriveVik.Data.Common.Interfaces.IPrimaryKey)
				{
					string[] primaryKeyColumns = ((IPrimaryKey)InnerList).PrimaryKey;
					foreach (string name in primaryKeyColumns)
					{
						Column column = Columns.GetByInnerColumnName(name);
						if (column != null)
							result.Add(column.Name);
					}
				}
				return result.ToArray();
			}
			set
			{
				// The key can only be read here, never assigned.
				throw new NotSupportedException();
			}
		}
		#endregion

		#region Dispose
		public override void Dispose()
		{
			// Clearing the inner source after base disposal cancels any pending new row and
			// detaches the inner list's events.
			base.Dispose();
			InnerDataSource = null;
		}
		#endregion

		#region ICancelAddNew
		void ICancelAddNew.CancelNew(int itemIndex)
		{
			// Calls for any index other than the pending one are ignored, and -1 means no row is
			// pending. Without an inner list the marker is simply cleared.
			if (m_AddNewIndex != itemIndex)
				return;
			if (itemIndex == -1)
				return;
			if (InnerList == null)
			{
				m_AddNewIndex = -1;
				return;
			}
			// Cancel is tried on the inner data source, then the inner list, then the row as
			// IEditableObject; the first that supports it wins.
			int innerIndex = GetInnerIndex(itemIndex);
			if (InnerDataSource is ICancelAddNew)
			{
				((ICancelAddNew)InnerDataSource).CancelNew(innerIndex);
				m_AddNewIndex = -1;
				return;
			}
			if (InnerList is ICancelAddNew)
			{
				((ICancelAddNew)InnerList).CancelNew(innerIndex);
				m_AddNewIndex = -1;
				return;
			}
			object row = InternalRow(innerIndex);
			if (row is IEditableObject)
			{
				((IEditableObject)row).CancelEdit();
				m_AddNewIndex = -1;
				return;
			}
			// When none supports cancelling, the assertion fires and m_AddNewIndex stays set, so
			// the row remains pending.
			TraceHelper.Assert();
			return;
		}
		void ICancelAddNew.EndNew(int itemIndex)
		{
			if (m_AddNewIndex != itemIndex)
				return;
			if (itemIndex == -1)
				return;
			if (InnerList == null)
			{
				m_AddNewIndex = -1;
				return;
			}
			// The inner position is resolved before trying the inner data source, the inner list
			// and finally the row itself, in the same order as CancelNew.
			int innerIndex = GetInnerIndex(itemIndex);
			// As in CancelNew, each branch clears m_AddNewIndex once the row is committed.
			if (InnerDataSource is ICancelAddNew)
			{
				((ICancelAddNew)InnerDataSource).EndNew(innerIndex);
				m_AddNewIndex = -1;
				return;
			}
			if (InnerList is ICancelAddNew)
			{
				((ICancelAddNew)InnerList).EndNew(innerIndex);
				m_AddNewIndex = -1;
				return;
			}
			object row = InternalRow(innerIndex);
			if (row is IEditableObject)
			{
				((IEditableObject)row).EndEdit();
				m_AddNewIndex = -1;
				return;
			}
			// When nothing can commit the row, the assertion fires and the row remains pending.
			TraceHelper.Assert();
			return;
		}
		#endregion
	}
}
