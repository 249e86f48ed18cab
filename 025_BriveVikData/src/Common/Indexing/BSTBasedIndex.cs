/*
 * Indexes one column of a typed binding list in a binary search tree, mapping each non-null value
 * to the row positions that hold it. The tree is filled lazily by a CreateIndex handler, which the
 * base class raises on first use after the index is marked dirty. Extended change events for row
 * edits and additions update the tree in place. Flags held during those event sequences stop
 * SetDirty from discarding the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Common.Indexing {
	/// <summary>
	/// Single column index using a binary search tree
	/// </summary>
	public class BSTBasedIndex : BSTBasedIndexBase, IColumnBoundIndex {

		/// <summary>
		/// Set during a change or add event sequence, so SetDirty keeps the tree while the handlers
		/// patch it.
		/// </summary>
		protected bool m_InItemChanged;
		protected bool m_InItemAdded;
		protected bool m_InItemDeleted;
		/// <summary>
		/// Captured at BeforeItemChanged and used at CommitItemChanged to move the row between
		/// keys.
		/// </summary>
		protected object m_OldValue;
		protected object m_NewValue;

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="name">name of index</param>
		/// <param name="dataSource">data to be indexed</param>
		public BSTBasedIndex(string name, IBindingList dataSource) : base(name) {
			// The index name doubles as the column name.
			this.InitDataSource(dataSource, name);
			CreateIndex+=this.SimpleIndex_CreateIndex;
		}

		private void InitDataSource(IBindingList dataSource, string columnName) {
			if (dataSource==null)
				throw new ArgumentNullException("DataSource");
			if (columnName==null)
				throw new ArgumentNullException("columnName");
			m_DataSource=dataSource;
			// The list must implement ITypedList, because columns are looked up through its item
			// properties.
			if (((ITypedList)this.m_DataSource).GetItemProperties(null)[columnName]==null)
				throw new Exception("Column not found");
			this.Name=columnName;
			if (this.m_DataSource is IExtendedBindingList)
				((IExtendedBindingList)this.m_DataSource).ExtendedListChanged+=this.ExtendedSimpleIndex_ExtendedListChanged;
		}

		#region private implementation

		/// <summary>
		/// Unsubscribes so the list stops calling this index after disposal.
		/// </summary>
		public override void Dispose() {
			if (this.m_DataSource is IExtendedBindingList)
				((IExtendedBindingList)this.m_DataSource).ExtendedListChanged-=this.ExtendedSimpleIndex_ExtendedListChanged;
			base.Dispose();
		}

		protected IBindingList m_DataSource;

		public IBindingList DataSource {
			get { return this.m_DataSource; }
		}

		#endregion

		#region IColumnBoundIndex-Members

		public string ColumnName {
			get { return this.Name; }
		}

		#endregion

		#region Fragile ObservableArray handling

		private void ExtendedSimpleIndex_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e) {
			// Change events count only for the indexed column and are ignored while an add
			// sequence is open.
			if (e.ExtendedListChangedType==ExtendedListChangedType.BeforeItemChanged&&!this.m_InItemAdded) {
				if (e.PropertyDescriptor!=null&&e.PropertyDescriptor.Name==ColumnName) {
					this.m_InItemChanged=true;
					this.OnBeforeItemChanged(sender, e);
				}
			}
			if (e.ExtendedListChangedType==ExtendedListChangedType.CommitItemChanged&&!this.m_InItemAdded) {
				if (e.PropertyDescriptor!=null&&e.PropertyDescriptor.Name==ColumnName) {
					this.OnItemChanged(sender, e);
				}
			}
			if (e.ExtendedListChangedType==ExtendedListChangedType.AfterItemChanged&&!this.m_InItemAdded) {
				if (e.PropertyDescriptor!=null&&e.PropertyDescriptor.Name==ColumnName)
					this.m_InItemChanged=false;
			}
			// A new row is added to the tree at CommitItemAdded, between the Before and After add
			// events.
			if (e.ExtendedListChangedType==ExtendedListChangedType.BeforeItemAdded)
				this.m_InItemAdded=true;
			if (e.ExtendedListChangedType==ExtendedListChangedType.CommitItemAdded)
				this.OnItemAdded(sender, e);
			if (e.ExtendedListChangedType==ExtendedListChangedType.AfterItemAdded)
				this.m_InItemAdded=false;
		}

		protected virtual void OnBeforeItemChanged(object sender, ExtendedListChangedEventArgs e) {
			// make sure all old values are fetched before the change
			this.m_OldValue=e.OldValue;
			this.m_NewValue=e.NewValue;
		}

		protected virtual void OnItemChanged(object sender, ExtendedListChangedEventArgs e) {
			var cmp=new BSTGroupingElement(this.ToInternalValue(this.m_OldValue));
			Node<BSTBasedIndexBase.BSTGroupingElement> n=this.m_bst.Search(cmp);
			// Example: row 5 changing from "A" to "B" is removed from the "A" group and added
			// under "B"; a row not found under the old key is left alone.
			if (n!=null && n.Value!=null && n.Value.Values.Contains(e.RowIndex)) {
				this.Remove(this.m_OldValue, e.RowIndex);
				this.Add(this.m_NewValue, e.RowIndex);
			}
		}

		protected virtual void OnItemAdded(object sender, ExtendedListChangedEventArgs e) {
			if (e.RowIndex<0)
				return;
			PropertyDescriptor pdc=((ITypedList)this.DataSource).GetItemProperties(null)[ColumnName];
			if (pdc==null)
				return;
			// Rows with a null column value are not indexed, because Add rejects null keys.
			var value=pdc.GetValue(this.DataSource[e.RowIndex]);
			if (value!=null)
				this.Add(value, e.RowIndex);
		}

		protected virtual void OnBeforeItemDeleted(object sender, ExtendedListChangedEventArgs e) {
		}

		protected virtual void OnItemDeleted(object sender, ExtendedListChangedEventArgs e) {
		}

		#endregion

		#region CreateIndex handling

		public override void SetDirty(IndexInvalidationArgs ia) {
			if (!this.Enabled)
				return;
			// Base SetDirty makes the next use clear the tree and raise CreateIndex again.
			if (this.DataSource==null || (!this.m_InItemChanged&&!this.m_InItemAdded&&!this.m_InItemDeleted)) {
				base.SetDirty(ia);
			}
		}

		private void SimpleIndex_CreateIndex(object sender, EventArgs e) {
			PropertyDescriptor pdc=((ITypedList)this.DataSource).GetItemProperties(null)[ColumnName];
			// Each position n from the array returned for the row count is stored as the row
			// number.
			int[] idx=WirbelComparer.GetRandomIteration(this.DataSource.Count);
			for (int i=0; i<this.DataSource.Count; i++) {
				int n=idx[i];
				object value=null;
				try {
					// Rows deleted from their DataTable throw RowNotInTableException and are
					// skipped like null values.
					value=pdc.GetValue(this.DataSource[n]);
				}
				catch (System.Data.RowNotInTableException) {
					//deleted
				}
				if (value!=null) {
					this.Add(value, n);
				}
			}
		}

		#endregion

	}
}
