/*
 * Maps each value of one column to the row positions that hold it; the index name doubles as the
 * column name. The index is built lazily by reading every row. After that, if the data source is
 * an IExtendedBindingList, value changes in this column and newly added rows are written into the
 * existing index instead of triggering a rebuild. The Before and After notifications of each
 * change or add set and clear flags that make SetDirty ignore invalidations that carry a reason
 * while the update runs. Dispose detaches the index from the data source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Data.Common.Helper;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Der Standard-Index über eine Spalte einer Datenquelle. Geänderte und hinzugefügte Elemente werden
	/// im Index nachgeführt, sofern die Datenquelle erweiterte Änderungsmeldungen liefert.
	/// </summary>
	/// <remarks>
	/// In der aktuellen Version erfolgt keine Indizierung des übergebenen Objektes im Konstruktor. Der Index wird im ersten
	/// Aufruf des IIndex[..]-Indexers erstellt.
	/// </remarks>
	public class SimpleIndex: SimpleIndexBase, IColumnBoundIndex
	{
		protected IBindingList m_DataSource;

		protected bool m_InItemChanged;

		/// <summary>
		/// Set between BeforeItemAdded and AfterItemAdded; while it is set, column change
		/// notifications are ignored.
		/// </summary>
		protected bool m_InItemAdded;

		/// <summary>
		/// The old and new column values are captured at BeforeItemChanged and used at
		/// CommitItemChanged.
		/// </summary>
		protected object m_OldValue;

		protected object m_NewValue;

		public SimpleIndex(string name, IBindingList dataSource)
			: base(name)
		{
			InitDataSource(dataSource, name);
			CreateIndex += SimpleIndex_CreateIndex;
		}

		public SimpleIndex(string name, IBindingList dataSource, int capacity)
			: base(name, capacity)
		{
			InitDataSource(dataSource, name);
			CreateIndex += SimpleIndex_CreateIndex;
		}

		public IBindingList DataSource
		{
			get { return m_DataSource; }
		}

		public string ColumnName
		{
			get { return Name; }
		}

		private void InitDataSource(IBindingList dataSource, string columnName)
		{
			if (dataSource == null)
			{
				throw new ArgumentNullException("DataSource");
			}
			if (columnName == null)
			{
				throw new ArgumentNullException("columnName");
			}
			m_DataSource = dataSource;
			// The data source must also implement ITypedList, and a name that is not one of its
			// columns throws.
			if (((ITypedList)m_DataSource).GetItemProperties(null)[columnName] == null)
			{
				throw new Exception("Column not found");
			}
			Name = columnName;
			
			if(m_DataSource is IExtendedBindingList)
			{
				((IExtendedBindingList) m_DataSource).ExtendedListChanged+= ExtendedSimpleIndex_ExtendedListChanged;
			}
		}

		public override void Dispose()
		{
			// Unsubscribing is needed because the data source's event otherwise keeps holding this
			// index.
			if (m_DataSource is IExtendedBindingList)
			{
				((IExtendedBindingList)m_DataSource).ExtendedListChanged -= ExtendedSimpleIndex_ExtendedListChanged;
			}
			base.Dispose();
		}

		private void ExtendedSimpleIndex_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
		{
			if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemChanged
				&& !m_InItemAdded
				&& e.PropertyDescriptor != null && e.PropertyDescriptor.Name == ColumnName)
			{
				m_InItemChanged = true;
				OnBeforeItemChanged(sender, e);
			}
			if (e.ExtendedListChangedType == ExtendedListChangedType.CommitItemChanged
				&& !m_InItemAdded
				&& e.PropertyDescriptor != null && e.PropertyDescriptor.Name == ColumnName)
			{
				OnItemChanged(sender, e);
			}
			if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemChanged
				&& !m_InItemAdded
				&& e.PropertyDescriptor != null && e.PropertyDescriptor.Name == ColumnName)
			{
				m_InItemChanged = false;
			}

			if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemAdded)
			{
				m_InItemAdded = true;
			}
			if (e.ExtendedListChangedType == ExtendedListChangedType.CommitItemAdded)
			{
				OnItemAdded(sender, e);
			}
			if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemAdded)
			{
				m_InItemAdded = false;
			}
		}

		protected virtual void OnBeforeItemChanged(object sender, ExtendedListChangedEventArgs e)
		{
			m_OldValue = e.OldValue;
			m_NewValue = e.NewValue;
		}

		protected virtual void OnItemChanged(object sender, ExtendedListChangedEventArgs e)
		{
			if (m_Idx == null)
			{
				return;
			}
			//Den alten Indexeintrag entfernen. Der Wert muss in die interne Darstellung umgerechnet
			//werden, weil hier die externen Werte aufgehoben wurden.
			ICollection<int> rowsOld;
			var internalValueOld = ToInternalValue(m_OldValue);
			if (m_Idx.TryGetValue(internalValueOld, out rowsOld))
			{
				// A row collection of 20 or more entries (the default threshold) becomes a
				// SortedSet before removal. The row then moves to the entry of the stored new
				// value, which happens only when the old value had an entry.
				CheckConvertIndexEntry(internalValueOld, ref rowsOld);
				rowsOld.Remove(e.RowIndex);
				//Neuindizieren
				Add(m_NewValue, e.RowIndex, true);
			}
		}

		protected virtual void OnItemAdded(object sender, ExtendedListChangedEventArgs e)
		{
			// Nothing is done before the index has been built, since a later full build reads
			// every row anyway.
			if (m_Idx == null || e.RowIndex < 0)
			{
				return;
			}
			var pd = ((ITypedList)DataSource).GetItemProperties(null)[ColumnName];
			if (pd == null)
			{
				return;
			}
			var value = pd.GetValue(DataSource[e.RowIndex]);
			// The duplicate check keeps a row that is already indexed from being listed twice.
			Add(value, e.RowIndex, true);
		}

		/// <summary>
		/// Markiert den Index nicht als veraltet, solange eine begründete Änderung oder ein Hinzufügen
		/// eines Elements im Index nachgeführt wird.
		/// </summary>
		public override void SetDirty(IndexInvalidationArgs ia)
		{
			if (!Enabled)
			{
				return;
			}
			// A null argument, or one without a Reason, always passes through. One with a Reason
			// is dropped while a tracked change or add is running, for example between
			// BeforeItemAdded and AfterItemAdded.
			if (DataSource == null || ia == null || ia.Reason == null
				|| (!m_InItemChanged && !m_InItemAdded))
			{
				base.SetDirty(ia);
			}
		}

		private void SimpleIndex_CreateIndex(object sender, EventArgs e)
		{
			m_Idx.Clear();
			var prop = ((ITypedList)DataSource).GetItemProperties(null)[ColumnName];
			// A missing column leaves the index empty instead of throwing.
			if (prop == null) return;
			var myPerfAction = new PerformanceMonitorAction("Erstellung eines Index");
			myPerfAction.Begin();
			try
			{
				for (var i = 0; i < DataSource.Count; i++)
				{
					var value = prop.GetValue(DataSource[i]);
					// Each row is visited once, so no duplicate check is needed.
					Add(value, i, false);
				}
			}
			catch (OutOfMemoryException e2)
			{
				m_Idx.Clear();
				
				throw new OutOfMemoryException(e2.Message, e2);
			}
			// Only a measurement that would be reported gets a monitor and a name suffix. The
			// suffix is added only when the data source has a caption: it is the data source's
			// type name when there is no monitor or the monitor wants anonymous captions, and the
			// caption otherwise.
			if (myPerfAction.WouldReport)
			{
				myPerfAction.ReportToMonitor = GetPerformanceMonitor();
				var caption = DataSource is BriveVik.Common.ComponentModel.ILTComponent ? ((BriveVik.Common.ComponentModel.ILTComponent)DataSource).Caption : null;
				if (!string.IsNullOrEmpty(caption))
				{
					if (myPerfAction.ReportToMonitor == null || myPerfAction.ReportToMonitor.UseAnonymousCaptions)
					{
						myPerfAction.Name += " (" + ((DataSource == null) ? null : DataSource.GetType().Name) + ")";
					} else
					{
						myPerfAction.Name += " (" + caption + ")";
					}
				}
				myPerfAction.End();
			}
		}

		protected IPerformanceMonitor GetPerformanceMonitor()
		{
			// The monitor is looked up once and cached; if the lookup returns null, it is repeated
			// on the next call.
			if (m_perfMon != null)
			{
				return m_perfMon;
			}
			m_perfMon = PerformanceMonitorHelper.GetPerformanceMonitor(DataSource);
			return m_perfMon;
		}

		private BriveVik.Common.Logging.IPerformanceMonitor m_perfMon;
	}
}
