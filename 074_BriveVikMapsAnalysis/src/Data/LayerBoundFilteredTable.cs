/*
 * Wraps a base table and shows only the rows whose value in every column to match names an element
 * of the layer's logical layer; under VisibleMatched with a mask set, that element must also be
 * partially visible. ConsiderAll passes every row through unchanged. A filtered row index is
 * turned into a base row index through a list of surviving base positions. That list is built
 * lazily on first read. Changes of the base table, the layer, the options or the columns to match
 * set it back to null, so it is rebuilt on the next read. Columns, primary key and the other
 * metadata are forwarded to the base table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Internals;
using BriveVik.Data.AbstractTables;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common;


// Wird bei der Geothematischen Analyse verwendet.
// Wenn im Layer ein Element nicht gefunden wird,oder zur Darstellung gewählt ist,
// dann wird es ausgelassen
namespace BriveVik.Maps.Analysis.Data
{
	internal class LayerBoundFilteredTable : BaseITableImplementation
	{
		/// <summary>
		/// Starts in Matched mode, so rows are filtered by layer match as soon as a layer and base
		/// table are set.
		/// </summary>
		private DataInspectionOps m_diOps = DataInspectionOps.Matched;
		private IDataTable m_baseTable;
		private GeographicLayer m_layer;
		private NotifyingCollection<string> m_colsToMatch = new NotifyingCollection<string>();
		/// <summary>
		/// Ascending base-row positions of the rows that pass the filter; null means stale.
		/// Example: base rows 0 to 4 where rows 1 and 3 hold a value not found on the layer give
		/// [0, 2, 4], so filtered row 1 reads base row 2.
		/// </summary>
		private List<int> m_indexverschiebung;

		public LayerBoundFilteredTable()
		{
			// Any add, change or removal of a column name only marks the mapping stale; no Changed
			// event is raised for it.
			m_colsToMatch.ItemAdded += new ItemEventHandler(m_colsToMatch_ItemsChanged);
			m_colsToMatch.ItemChanged += new ItemEventHandler(m_colsToMatch_ItemsChanged);
			m_colsToMatch.ItemRemoved += new ItemEventHandler(m_colsToMatch_ItemsChanged);
		}

		public DataInspectionOps DataInspectionOptions
		{
			get
			{
				return m_diOps;
			}
			set
			{
				// An unchanged value neither rebuilds the mapping nor raises Changed.
				if (m_diOps == value)
					return;
				m_diOps = value;
				InvalidateIndexverschiebung();
				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		public IDataTable BaseTable
		{
			get
			{
				return m_baseTable;
			}
			set
			{
				// Both handlers move from the old table to the new one. Changed invalidates and
				// forwards, while ExtendedListChanged only invalidates.
				if (m_baseTable != null)
				{
					m_baseTable.Changed -= new AbstractDataTableChangedEventHandler(m_baseTable_Changed);
				}
				DisconnectToExtendedListChanged(m_baseTable as IExtendedListChanged);

				m_baseTable = value;

				InvalidateIndexverschiebung();

				if (m_baseTable != null)
				{
					m_baseTable.Changed += new AbstractDataTableChangedEventHandler(m_baseTable_Changed);
				}
				ConnectToExtendedListChanged(m_baseTable as IExtendedListChanged);

				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		public BriveVik.Common.Collections.NotifyingCollection<string> ColumnsToMatch
		{
			get
			{
				return m_colsToMatch;
			}
		}

		private void m_colsToMatch_ItemsChanged(object sender, int nItem)
		{
			InvalidateIndexverschiebung();
		}

		private void m_baseTable_Changed(object sender, AbstractDataTableChangedEventArgs args)
		{
			// The base table's own event arguments are passed on, so listeners see which parts
			// changed rather than a full reset.
			InvalidateIndexverschiebung();
			RaiseChanged(args);
		}

		public GeographicLayer Layer
		{
			get
			{
				return m_layer;
			}
			set
			{
				// Setting the same layer again is a no-op. Otherwise the handler moves to the new
				// layer after the mapping is dropped and Changed is raised.
				if (object.Equals(m_layer, value))
					return;
				if (m_layer != null)
				{
					m_layer.Changed -= new LTComponentChangedEventHandler(m_layer_Changed);
				}

				m_layer = value;

				InvalidateIndexverschiebung();

				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);

				if (m_layer != null)
				{
					m_layer.Changed += new LTComponentChangedEventHandler(m_layer_Changed);
				}

			}
		}

		private void m_layer_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// A new physical map can change which elements exist, so this case always invalidates
			// and raises a full change.
			if (e is GeographicLayer.PhysicalMapChangedEventArgs)
			{
				InvalidateIndexverschiebung();
				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
				return;
			}

			// Other events matter only when they are logical-geo ones and the table filters by
			// visibility. Among those, only a change of the Mask or ElementFilter property
			// triggers a rebuild.
			if ((e.Category & GeographicLayer.LTCategory.LogicalGeochemish) == 0)
				return;
			if (this.DataInspectionOptions != DataInspectionOps.VisibleMatched)
				return;
			LTComponentPropertyChangedEventArgs pce = (LTComponentPropertyChangedEventArgs)e;
			if (pce.PropertyName == "Mask" || pce.PropertyName == "ElementFilter")
			{
				InvalidateIndexverschiebung();
				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		private void InvalidateIndexverschiebung()
		{
			m_indexverschiebung = null;
		}

		/// <summary>
		/// Follows the row changes of a base table that reports them: the mapping is rebuilt on the
		/// next read. A null table is accepted.
		/// </summary>
		private void ConnectToExtendedListChanged(IExtendedListChanged elc)
		{
			if (elc != null)
				elc.ExtendedListChanged += BaseTable_ExtendedListChanged;
		}

		private void DisconnectToExtendedListChanged(IExtendedListChanged elc)
		{
			if (elc != null)
				elc.ExtendedListChanged -= BaseTable_ExtendedListChanged;
		}

		private void BaseTable_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
		{
			InvalidateIndexverschiebung();
		}

		/// <summary>
		/// Equal when both filter the same base table on the same layer.
		/// </summary>
		public override bool Equals(object obj)
		{
			// The reference check comes first, so a table without a base table still equals
			// itself.
			if (object.ReferenceEquals(this, obj))
				return true;
			LayerBoundFilteredTable other = obj as LayerBoundFilteredTable;
			if (other == null || m_baseTable == null)
				return false;
			return m_baseTable.Equals(other.m_baseTable) && object.Equals(m_layer, other.m_layer);
		}

		public override int GetHashCode()
		{
			// The hash uses only the base table, which keeps it consistent with Equals: equal
			// tables share an equal base table.
			return m_baseTable == null ? 0 : m_baseTable.GetHashCode();
		}

		/// <summary>
		/// Walks every base row and checks the columns to match in order, looking each cell value
		/// up in the layer's logical elements. The first missing element rejects the row. Under
		/// VisibleMatched with a mask, an element that is not partially visible also rejects it.
		/// With no columns to match, every row passes. The list stays null when the layer or base
		/// table is missing.
		/// </summary>
		private void UpdateIndexverschiebung()
		{
			if (m_layer == null || m_baseTable == null)
				return;
			// The base row count is the upper bound of surviving rows, so the list never has to
			// grow.
			m_indexverschiebung = new List<int>(m_baseTable.RowCount);
			for (int i = 0; i < m_baseTable.RowCount; i++)
			{
				bool bBad = false;
				for (int j = 0; j < m_colsToMatch.Count; j++)
				{
					object o = m_baseTable[i, m_colsToMatch[j]];
					ILayerElement el = Layer.LogicalLayer.Elements[o];
					bBad = el == null;
					if (bBad)
						break;
					if (this.DataInspectionOptions == DataInspectionOps.VisibleMatched &&
						Layer.Mask != null && !el.PartiallyVisible)
					{
						bBad = true;
					}
					if (bBad)
						break;
				}
				if (!bBad)
					m_indexverschiebung.Add(i);
			}
		}

		private List<int> Indexverschiebung
		{
			get
			{
				// Rebuilt only on demand after invalidation, so a burst of change events costs a
				// single rebuild.
				if (m_indexverschiebung == null)
					UpdateIndexverschiebung();
				return m_indexverschiebung;
			}
		}

		public int GetOriginalIndex(int nSelectedIndex)
		{
			// In ConsiderAll mode the list is bypassed and filtered and base indices are
			// identical.
			if (this.DataInspectionOptions == DataInspectionOps.ConsiderAll)
				return nSelectedIndex;
			return Indexverschiebung[nSelectedIndex];
		}

		public override string TableName
		{
			get
			{
				if (BaseTable != null)
					return string.Format("Geografie-gematchte Tabelle auf {0}", BaseTable);
				return string.Empty;
			}
		}

		public override DataColumnCollection Columns
		{
			get
			{
				if (BaseTable != null)
					return BaseTable.Columns;
				else
					return null;
			}
		}

		public override int RowCount
		{
			get
			{
				if (this.DataInspectionOptions == DataInspectionOps.ConsiderAll)
					return BaseTable.RowCount;
				else
				{
					// The list is null when no layer or base table is set; the filtered table then
					// reports no rows.
					if (Indexverschiebung != null)
						return Indexverschiebung.Count;
					return 0;
				}
			}
		}

		public override int GetRowHash(int r)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override object this[int r, int c]
		{
			get
			{
				// Only the row index is translated; the column index goes to the base table
				// unchanged.
				return BaseTable[GetOriginalIndex(r), c];
			}
		}

		public override bool ConvertDBNull
		{
			get
			{
				return BaseTable.ConvertDBNull;
			}
			set
			{
				BaseTable.ConvertDBNull = value;
			}
		}

		public override DataColumn[] PrimaryKey
		{
			get
			{
				return BaseTable.PrimaryKey;
			}
		}

		public override PropertyCollection ExtendedProperties
		{
			get
			{
				return BaseTable.ExtendedProperties;
			}
		}
	}
}
