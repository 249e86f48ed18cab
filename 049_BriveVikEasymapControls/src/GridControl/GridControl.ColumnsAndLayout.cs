/*
 * Keeps the grid's columns, layout and saved view state in step with the bound data and with user
 * edits. List-change and sort events set flags and queue a low-priority deferred pass that
 * refreshes columns and the sum or average row while drawing is suspended. Resize, freeze, drag
 * and sort handlers wrap each user change in FireBeginUpdate/FireEndUpdate, usually by putting the
 * old value back first and then reapplying the new one inside the bracket. WriteXml and ReadXml
 * persist the view; ReadXml stores values in the saved* fields, which InitState then applies to
 * the grid and which the Before* handlers also refresh. Column and filter state are reattached
 * after reading through ReinitColumnsAfterUndo and the filter setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;

using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using static BriveVik.Common.Deferrer;
using BriveVik.Common.Logging;
using BriveVik.Projection;
using BriveVik.Data.Common;
using static System.ExtensionMethods_Data_Common;
using static System.ExtensionMethods_Data_Common_Winforms;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.Forms;
using BriveVik.Classify;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.GridControl.Commands;
using BriveVik.Data.Providers;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Controls.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.GridControl
{
	using SizeF = System.Drawing.SizeF;
	public partial class GridControl :	LTComponentUserControl, ICommandSupport,
										IUpdateSupport, IFireUpdateSupport, IIconProvider
	{
		/// <summary>
		/// Finds the column by the descriptor's name; a null descriptor or an unknown name leaves
		/// the collection unchanged.
		/// </summary>
		private void RemoveColumn(ITypedList list, PropertyDescriptor pd)
		{
			if (pd == null)
				return;

			GridColumn col = GridColumns[pd.Name];
			if (col == null) return;
			GridColumns.Remove(col);
		}

		/// <summary>
		/// Gives the same-named column its new descriptor, refreshes it, reinitialises its handler
		/// and then raises InitColumn with the column as sender; names without a column are
		/// ignored.
		/// </summary>
		private void UpdateColumn(ITypedList list, PropertyDescriptor pd)
		{
			GridColumn col = GridColumns[pd.Name];
			if (col != null)
			{
				col.PropertyDescriptor = pd;
				col.Update();
				if (col.ColumnHandler != null)
					col.ColumnHandler.Init();
				if (InitColumn != null)
					InitColumn(col, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Orders columns by GetColumnIndex (called with int.MaxValue), with descriptor-less
		/// columns keyed 0 so they come first; OrderBy is stable, so ties keep collection order.
		/// </summary>
		private void SortColumns()
		{
			var sorted = ((IEnumerable<GridColumn>)GridColumns)
				.OrderBy(gridColumn => gridColumn.PropertyDescriptor == null ? 0 : gridColumn.PropertyDescriptor.GetColumnIndex(int.MaxValue));

			// i is the target position; each column's SafeIndex is read again after every Move,
			// because a move shifts the columns between the old and new positions. Example: flex
			// positions 2,0,1 in sorted order become 0,1,2 after at most two moves.
			int i = 0;
			foreach (GridColumn col in sorted)
			{
				if (m_Grid.Cols.Count <= col.FlexGridColumn.SafeIndex)
					break;
				if (m_Grid.Cols.Count <= i)
					return;
				if (i != col.FlexGridColumn.SafeIndex)
					col.FlexGrid.Cols.Move(col.FlexGridColumn.SafeIndex, i);
				++i;
			}
		}

		/// <summary>
		/// Raised by UpdateColumn after a column took a new descriptor, with the GridColumn as
		/// sender.
		/// </summary>
		public event EventHandler InitColumn;

		/// <summary>
		/// Each restored value is applied only when it lies inside the current row or column count,
		/// so values from a larger grid are skipped; a sort column of 0 or out of range clears
		/// sorting instead.
		/// </summary>
		private void InitState()
		{
			if (savedFrozenRows > 0 && savedFrozenRows < m_Grid.Rows.Count)
				m_Grid.Rows.Frozen = savedFrozenRows;

			if (savedFrozenCols > 0 && savedFrozenCols < m_Grid.Cols.Count)
				m_Grid.Cols.Frozen = savedFrozenCols;

			if (savedSortedColumn > 0 && savedSortedColumn < m_Grid.Cols.Count)
			{
				C1.Win.C1FlexGrid.Column sortedCol = m_Grid.Cols[savedSortedColumn];
				m_Grid.Sort(sortedCol.Sort, savedSortedColumn);
			}
			else
			{
				m_Grid.Sort(SortFlags.None, 0);
			}

			// Row heights are set before the special row, and the ShowSum/ShowAverage setters
			// return early when the type already matches, so those assignments mainly resync the
			// toolbar check marks.
			InitRowHeight();
			// Reapplies the sum or average row restored by ReadXml.
			if (TopRowSpecial.IsAverage())
				ShowAverage = true;
			else
				ShowSum = TopRowSpecial.IsSum();
		}

		/// <summary>
		/// savedRowHeight is -1 when nothing was stored and 0 after a failed row resize; both fall
		/// back to DefaultRowHeaderHeight, and the header row is then resized because its height
		/// depends on the special row.
		/// </summary>
		private void InitRowHeight()
		{
			if (savedRowHeight <= 0)
				m_Grid.Rows.DefaultSize = DefaultRowHeaderHeight;
			else
				m_Grid.Rows.DefaultSize = savedRowHeight;

			InitRowHeaderHeight();
		}

		/// <summary>
		/// Updates Column if we are no longer in Datasource Init Mode
		/// </summary>
		private void TimedColumnUpdate()
		{
			// Runs the tick handler later through the deferred queue at low priority instead of
			// inside the caller's event.
			Deferrer.EnqueueDeferredAction(() =>
				{
					timerUpdateColumns_Tick(this, EventArgs.Empty);
				}, Deferrer.Priority.Low);
		}

		/// <summary>
		/// Bails out when the control is deleted or disposed or has no window handle; reading
		/// Handle can throw, so that check has its own catch.
		/// </summary>
		private void timerUpdateColumns_Tick(object sender, System.EventArgs e)
		{
			try
			{
				if (Deleted || IsDisposed)
					return;

				try
				{
					if (m_Grid.Handle == IntPtr.Zero)
						return;
				}
				catch { return; }

				// within Timerinterval -> No need to RedrawColumns. Can result in deadlock due to overload
				bool recentlyRefreshed = m_UpdateTimerLastRun + 1200 > Environment.TickCount;

				// Example: last run at tick 10000 and now 10800 gives recentlyRefreshed true, so
				// the reset flag survives for a later run; at 11300 the event fires and the flag
				// is cleared.
				using (new WaitCursor())
				{
					// Drawing stays off while columns and subtotals change, and the finally turns
					// it back on even when an update throws.
					m_Grid.Redraw = false;
					try
					{
						if (!recentlyRefreshed && m_AfterRefreshReset)
						{
							m_AfterRefreshReset = false;
							FireSourceDataChanged();
						}

						UpdateColumns();
						UpdateSumRow();
					}
					finally
					{
						m_Grid.Redraw = true;
						// Update Flag nach Redraw.
						if (!recentlyRefreshed)
							m_AfterRefreshReset = false;
					}
				}

				// Column widths may have changed, so the cursor cell is scrolled back into view.
				if (m_Grid.CursorCell.IsValid)
				{
					m_Grid.ShowCell(m_Grid.CursorCell.r1, m_Grid.CursorCell.c1);
				}

				BlockNextSelectionUpdate = false;
			}
			finally
			{
				// The timestamp is recorded on every run, early returns included, so the 1200 ms
				// window counts from the last attempt.
				m_UpdateTimerLastRun = Environment.TickCount;
			}
		}

		/// <summary>
		/// A zero timestamp makes the next tick treat the grid as not recently refreshed, as long
		/// as TickCount is above 1200.
		/// </summary>
		public void ResetUpdateTimer()
		{
			m_UpdateTimerLastRun = 0;
		}

		/// <summary>
		/// On a Reset, marks that the source-changed event is owed and restores the saved top row;
		/// m_nRestoreTopRow is cleared on every event, so only the next change can use it.
		/// </summary>
		private void gridControl2_AfterDataRefresh(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			if (m_Grid.DataSource == null)
				return;

			if (e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
			{
				m_AfterRefreshReset = true;
				if (m_nRestoreTopRow >= 0 && m_nRestoreTopRow < m_Grid.Rows.Count)
					m_Grid.TopRow = m_nRestoreTopRow;
			}
			m_nRestoreTopRow = -1;
			TimedColumnUpdate();
		}

		private void UpdateColumns()
		{
			if (DataSource == null) return;
			foreach (GridColumn curCol in GridColumns)
			{
				curCol.Update();
			}
		}

		/// <summary>
		/// colIndex indexes GridColumns, not the flex grid's columns.
		/// </summary>
		private void UpdateColumn(int colIndex)
		{
			if (DataSource == null) return;
			GridColumns[colIndex].Update();
		}

		private void UpdateDataColumns()
		{
			if (DataSource == null) return;
			foreach (GridColumn col in GridColumns)
				col.UpdateDataColumn();
		}

		private void UpdateSumRow()
		{
			// The caller's Redraw state is saved and restored, so this nests inside the tick
			// handler's own Redraw=false bracket.
			bool redraw = m_Grid.Redraw;
			m_Grid.Redraw = false;

			int tc = System.Environment.TickCount;

			try
			{
				// With no sum or average row there are no subtotals to refresh.
				if (!TopRowSpecial.IsAny())
					return;

				int usedCols = 0;
				foreach (GridColumn col in GridColumns)
				{
					if (col.ColumnHandler != null && col.ColumnHandler.UpdateSubTotal())
						++usedCols;
				}
				return;
			}
			finally
			{
				m_Grid.Redraw = redraw;
			}
		}

		/// <summary>
		/// AutoSize all columns with a wrong column width
		/// </summary>
		public void AutoSizeColumns()
		{
			string perfName = "AutoSizeColumns";
			if (PerformanceMonitor != null)
				PerformanceMonitor.BeginAction(perfName);

			// Only columns whose descriptor reports display width -1, that is with no stored
			// width, are sized; columns with a width or no descriptor keep theirs.
			foreach (GridColumn col in GridColumns)
			{
				// Captions are anonymous when there is no monitor or the monitor asks for
				// anonymous names.
				bool useAnonymousCaptions = PerformanceMonitor?.UseAnonymousCaptions ?? true;
				if (col.PropertyDescriptor != null && col.PropertyDescriptor.GetDisplayWidth() == -1)
				{
					string perfColName = useAnonymousCaptions ? "AutoSizeColumn" : "AutoSizeColumn (" + col.Caption + ")";
					if (PerformanceMonitor != null)
						PerformanceMonitor.BeginAction(perfColName);

					AutoSizeColumn(col, true);

					if (PerformanceMonitor != null)
						PerformanceMonitor.EndAction(perfColName);
				}
			}

			if (PerformanceMonitor != null)
				PerformanceMonitor.EndAction(perfName);
		}

		/// <summary>
		/// AutoSize a Column (from current content of)
		/// </summary>
		public void AutoSizeColumn(GridColumn col, bool fast)
		{
			col.AutoSize(fast);
		}

		public BindingSource BindingSource
		{
			get
			{
				return this.bindingSource1;
			}
		}

		#region ICommandSupport Members

		public CommandCollection Commands
		{
			get
			{
				// Built once on first access from the Command entries of the designer components;
				// later commands arrive through AddCommand.
				if (m_ownCommands == null)
				{
					m_ownCommands = new CommandCollection();
					// liste anlegen
					foreach (object o in components.Components)
						if (o is Command)
							m_ownCommands.Add((Command)o);
				}
				return m_ownCommands;
			}
		}

		/// <summary>
		/// Fügt ein für die GUI relevantes Objekt hinzu
		/// </summary>
		public void AddCommand(Command c, bool bAddToToolstrip, int insertPosition)
		{
			// A command that is already registered is ignored, so it is never given a second
			// toolbar item.
			if (this.Commands.Contains(c))
				return;

			GridControlCommand gridCommand = c as GridControlCommand;
			// Grid commands get this control as parent before they are registered and updated.
			if (gridCommand != null)
				gridCommand.ParentGridControl = this;

			this.Commands.Add(c);

			if (bAddToToolstrip)
			{
				ToolStripItem item;
				// A command that holds other commands (e.g. the kinds of calculated columns) is a
				// drop-down of their menu items, filled from its list each time it opens.
				ICommandContainer container = c as ICommandContainer;
				if (container != null)
				{
					ToolStripDropDownButton dropDown = BriveVik.Common.CommandSupport.Controls.Helper.ToolstripItemFactory.CreateToolStripDropDownButton(c);
					EventHandler fill = (s, e) =>
					{
						dropDown.DropDownItems.Clear();
						foreach (Command sub in container.Items)
						{
							((BriveVik.Common.CommandSupport.ICommand)sub).Update(this);
							dropDown.DropDownItems.Add(BriveVik.Common.CommandSupport.Controls.Helper.CreateMenuItem(sub));
						}
					};
					// The list is filled now and refilled on each opening, so sub-commands are
					// updated against this control and show their current state.
					fill(dropDown, EventArgs.Empty);
					dropDown.DropDownOpening += fill;
					item = dropDown;
				}
				else
					item = BriveVik.Common.CommandSupport.Controls.Helper.ToolstripItemFactory.CreateToolstripButton(c);
				// A negative position appends; any other value inserts at that index.
				if (insertPosition < 0)
					toolStrip2.Items.Add(item);
				else
					toolStrip2.Items.Insert(insertPosition, item);

				BriveVik.Common.CommandSupport.Controls.Helper.Update(item);
			}
			((BriveVik.Common.CommandSupport.ICommand)c).Update(this);
		}

		#endregion

		/// <summary>
		/// Sum and average share the single TopRowSpecial value, so the two setters replace each
		/// other's state rather than combining.
		/// </summary>
		public bool ShowSum
		{
			get
			{
				return TopRowSpecial.IsSum();
			}
			set
			{
				SetSpecialInner(value, topRow => topRow.IsSum(), boolValue => boolValue.SetSum(), toolShowSum);
			}
		}

		public bool ShowAverage
		{
			get
			{
				return TopRowSpecial.IsAverage();
			}
			set
			{
				SetSpecialInner(value, topRow => topRow.IsAverage(), boolValue => boolValue.SetAverage(), toolShowAverage);
			}
		}

		/// <summary>
		/// The new value and button check are stored before the old state is compared, so the
		/// button is synced even when nothing changed.
		/// </summary>
		private void SetSpecialInner(bool value, Func<TopRowSpecial, bool> isType, Func<bool, TopRowSpecial> setType, XamlToolStripButton button)
		{
			TopRowSpecial oldTopRow = this.TopRowSpecial;
			_topRowSpecial = setType(value);
			button.Checked = isType(this.TopRowSpecial);

			if (isType(oldTopRow) == value)
				return;

			// The header row height depends on whether a special row is shown, and resetting the
			// timer keeps the next deferred tick from being treated as recent.
			InitRowHeaderHeight();
			ResetUpdateTimer();

			// When the row is switched off it is refreshed at once; when switched on, the deferred
			// column update calculates the subtotals.
			if (!isType(this.TopRowSpecial))
			{
				UpdateSumRow();
				return;
			}

			TimedColumnUpdate();
		}

		private void InitRowHeaderHeight()
		{
			// A nonzero _DefaultRowHeaderHeight2 overrides the default. Example: 20 gives a header
			// of 41 with a sum or average row and 20 without.
			int rowHeight = (_DefaultRowHeaderHeight2 != 0) ? _DefaultRowHeaderHeight2 : DefaultRowHeaderHeight;
			m_Grid.Rows[0].Height = TopRowSpecial.IsAny() ? (rowHeight * 2) + 1 : rowHeight;
			m_Grid.Rows[0].Style = null;
		}

		#region IXmlSerializable Members

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);

			xmlHelper.WriteAttributeString("CurrentPosition", bindingSource1.Position);
			xmlHelper.WriteAttributeString("FrozenCols", m_Grid.Cols.Frozen);
			try
			{
				// If reading the grid's sort column throws, the last known savedSortedColumn is
				// written instead.
				if (m_Grid.SortColumn != null)
					savedSortedColumn = m_Grid.SortColumn.SafeIndex;
			}
			catch { }

			xmlHelper.WriteAttributeString("SortedColumn", savedSortedColumn);
			xmlHelper.WriteAttributeString("ShowSum", TopRowSpecial.IsSum());
			xmlHelper.WriteAttributeString("ShowAverage", TopRowSpecial.IsAverage());
			xmlHelper.WriteAttributeString("Filter", InternalFilterExpression);
			xmlHelper.WriteAttributeString("FilterClipPath", FilterInselPath);
			xmlHelper.WriteAttributeString("FilterClipColumnName", FilterInselColumnName);
			m_SavedFilterExpression = InternalFilterExpression;

			// The height is divided by the autoscale factor. Example: 30 at factor 1.5 is written
			// as 20, and ReadXml scales 20 back to 30.
			if (savedRowHeight != DefaultRowHeaderHeight && savedRowHeight != -1)
			{
				SizeF factor = this.GetAutoScaleFactor();
				int xmlSaveRowHeight = (int)(savedRowHeight / factor.Height);
				xmlHelper.WriteAttributeString("RowHeight", xmlSaveRowHeight);
			}

			// The base class content is written first and the column collection after it.
			xmlHelper.WriteBaseClass(base.WriteXml);
			// zusätzliche Inhalte.
			xmlHelper.Write("ColumnCollection", m_GridColumns, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
		}

		public override System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
			if (xmlHelper.PerformanceMonitor != null)
				xmlHelper.PerformanceMonitor.BeginAction("ReadXml");

			bool oldIgnoreListChanged = IgnoreListChanged;
			// List-change handling is suppressed while reading, and the previous setting is
			// restored in the outer finally.
			IgnoreListChanged = true;

			try
			{
				try
				{
					savedPosition = xmlHelper.GetAttribute("CurrentPosition", -1);
					savedFrozenCols = xmlHelper.GetAttribute("FrozenCols", savedFrozenCols);
					savedSortedColumn = xmlHelper.GetAttribute("SortedColumn", savedSortedColumn);
					savedRowHeight = xmlHelper.GetAttribute("RowHeight", -1);
					if (savedRowHeight > -1)
					{
						var scale = this.GetAutoScaleFactor();
						savedRowHeight = savedRowHeight.Scale(scale.Height);
					}
					bool showSum = xmlHelper.GetAttribute("ShowSum", false);
					bool showAverage = xmlHelper.GetAttribute("ShowAverage", false);

					// Sum wins when both attributes are true; neither gives 0, meaning no special
					// row.
					_topRowSpecial = (TopRowSpecial)(showSum ? (int)TopRowSpecial.Sum : (showAverage ? (int)TopRowSpecial.Average : 0));

					m_SavedFilterExpression = xmlHelper.GetAttribute("Filter", (string)null);
					FilterInselPath = xmlHelper.GetAttribute("FilterClipPath", (string)null);
					FilterInselColumnName = xmlHelper.GetAttribute("FilterClipColumnName", (string)null);

					xmlHelper.AddCustomHandler("ColumnCollection", this.m_GridColumns.ReadXml);
					xmlHelper.ReadElements(base.ReadXml);

					// The older filter element is kept for UpgradeFilterExpression to convert.
					m_OldSavedFilterExpression = (SimpleFilterExpression)xmlHelper.Read("FilterExpression", null); // wegen Kompatibilität
				}
				finally
				{
					// Columns count as initialised even when reading throws, before the restored
					// state is applied.
					m_ColumnsInitalized = true;
				}

				InitState();
				ReinitColumnsAfterUndo();

				try
				{
					// A filter that cannot be applied is reported rather than thrown, so the rest
					// of the view still loads.
					this.InternalFilterExpression = m_SavedFilterExpression;
				}
				catch (Exception ex)
				{
					// FilterExpression zu Kompatibilität
					TraceHelper.TraceAndReportError("GridControl.ReadXml FilterExpression", ex, true, true);
				}
			}
			finally
			{
				IgnoreListChanged = oldIgnoreListChanged;
				if (xmlHelper.PerformanceMonitor != null)
				{
					string perfName = "Tabellenansicht";
					if (!xmlHelper.PerformanceMonitor.UseAnonymousCaptions)
						perfName = "Tabellenansicht " + this.Caption;

					xmlHelper.PerformanceMonitor.EndAction("ReadXml", perfName);
				}
			}
		}

		/// <summary>
		/// Converts the old filter once: the field is cleared before use, and if its column or data
		/// column no longer exists the old filter is dropped.
		/// </summary>
		private void UpgradeFilterExpression()
		{
			if (m_OldSavedFilterExpression == null)
				return;

			var old = m_OldSavedFilterExpression;
			m_OldSavedFilterExpression = null;
			SimpleFilterExpressionType type = old.Type;
			List<object> values;
			// Multi-value filters keep all their values; single-value ones become a one-item list.
			if (old is MultiSimpleFilterExpression)
			{
				MultiSimpleFilterExpression mcls = (MultiSimpleFilterExpression)old;
				values = new List<object>(mcls.Values);
			}
			else
			{
				values = new List<object>();
				values.Add(old.Value);
			}

			GridColumn col = GridColumns[old.ColumnName];
			if (col == null || col.Column == null)
				return;    // ignore
			BriveVik.Data.Common.Column dataColumn = col.Column;
			m_SavedFilterExpression = GenerateFilterExpression(dataColumn, type, values);
		}

		/// <summary>
		/// Takes the typed list from an IListSource or from the source itself, and gives each
		/// same-named column its current descriptor.
		/// </summary>
		private void ReinitColumnsAfterUndo()
		{
			ITypedList listTyped = (DataSource is IListSource) ?
				((IListSource)DataSource).GetList() as ITypedList :
				DataSource as ITypedList;

			if (listTyped == null)
				return;

			PropertyDescriptorCollection colCollection = listTyped.GetItemProperties(null);
			foreach (PropertyDescriptor pd in colCollection)
			{
				GridColumn col = GridColumns[pd.Name];
				if (col != null)
					col.ReinitColumnAfterUndo(pd);
			}

			TimedColumnUpdate();
		}

		#endregion

		private void gridControl2_AfterSort(object sender, SortColEventArgs e)
		{
			// Recorded for WriteXml and InitState; FireEndUpdate closes the bracket opened in
			// gridControl2_BeforeSort.
			savedSortedColumn = e.Col;
			GridColumn col = GridColumns[e.Col];
			col.UpdateDataColumn();
			TimedColumnUpdate();
			this.FireEndUpdate();
		}

		private void gridControl2_AfterResizeRow(object sender, RowColEventArgs e)
		{
			// Header rows are skipped; their height comes from InitRowHeaderHeight.
			if (e.Row < this.HeaderRowCount)
				return;

			int newvalue = 0;
			this.FireBeginUpdate(locTextZeilenhoeheAendern);

			try
			{
				Row row = m_Grid.Rows[e.Row];
				int resizedHeight = row.Height;
				if (resizedHeight < 0)
					resizedHeight = this.DefaultRowHeaderHeight; // Height from From Setting
				// The minimum is 10 pixels, so dragging a row to 6 yields 10; a negative height
				// means the row uses the default size.
				newvalue = Math.Max(resizedHeight, 10);
				// The single-row resize is cancelled; the value becomes the default for all rows.
				e.Cancel = true;

				m_Grid.Rows.DefaultSize = newvalue;
				InitRowHeaderHeight();
				ResetRowHeight();
			}
			finally
			{
				this.FireEndUpdate();
				// Set in the finally, so if a step throws the value is 0, which InitRowHeight
				// treats as no stored height.
				savedRowHeight = newvalue;
			}
		}

		/// <summary>
		/// Clears column styles and sets each data row's height to -1, so every data row follows
		/// DefaultSize.
		/// </summary>
		private void ResetRowHeight()
		{
			for (int i = 0; i < m_Grid.Cols.Count; i++)
			{
				m_Grid.Cols[i].Style = null;
			}
			for (int i = this.HeaderRowCount; i < m_Grid.Rows.Count; i++)
			{
				m_Grid.Rows[i].Height = -1;
			}
		}

		private void gridControl2_AfterResizeColumn(object sender, RowColEventArgs e)
		{
			// The resize flag is cleared even for the row-header column, which is then skipped.
			m_ResizingColumnWidth = false;
			if (e.Col < 1)
				return;

			int newValue = Math.Max(m_Grid.Cols[e.Col].WidthDisplay, 10);
			// The old width is put back so that the change is made inside the update bracket.
			m_Grid.Cols[e.Col].WidthDisplay = m_BeforeResizeColumnWidth;

			FireBeginUpdate(locTextSpaltenbreiteAendern);
			try
			{
				m_Grid.Cols[e.Col].WidthDisplay = newValue;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		private void gridControl2_BeforeResizeColumn(object sender, RowColEventArgs e)
		{
			m_ResizingColumnWidth = true;
			// Stored for the restore step in gridControl2_AfterResizeColumn.
			m_BeforeResizeColumnWidth = m_Grid.Cols[e.Col].WidthDisplay;
		}

		private void gridControl2_BeforeDragColumn(object sender, DragRowColEventArgs e)
		{
			FireBeginUpdate(locTextSpalteVerschieben);
		}

		private void gridControl2_AfterDragColumn(object sender, DragRowColEventArgs e)
		{
			// Records the column order left by the drag before the update bracket opened on drag
			// start is closed.
			UpdateColumnSortIndex();
			FireEndUpdate();
		}

		private void gridControl2_BeforeResizeRow(object sender, RowColEventArgs e)
		{
			// Header rows cannot be resized; their height follows the special row.
			if (e.Row < this.HeaderRowCount)
			{
				e.Cancel = true;
				return;
			}

			savedRowHeight = m_Grid.Rows.DefaultSize;
		}

		private void m_Grid_AfterFreezeColumn(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			int newvalue = m_Grid.Cols.Frozen;
			// Same pattern as the column resize: restore the old frozen count, then apply the new
			// one inside the update bracket.
			m_Grid.Cols.Frozen = savedFrozenCols;

			FireBeginUpdate(GridControl_Resources.SpalteFixieren);
			try
			{
				m_Grid.Cols.Frozen = newvalue;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		private void m_Grid_BeforeFreezeColumn(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Stored so the after-freeze handler can restore it; InitState also applies it.
			savedFrozenCols = m_Grid.Cols.Frozen;
		}

		private void m_Grid_AfterFreezeRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			int newvalue = m_Grid.Rows.Frozen;
			// Restored from the value saved before freezing, then set again inside the update
			// bracket.
			m_Grid.Rows.Frozen = savedFrozenRows;

			FireBeginUpdate(GridControl_Resources.ZeileFixieren);
			try
			{
				m_Grid.Rows.Frozen = newvalue;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		private void m_Grid_BeforeFreezeRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			savedFrozenRows = m_Grid.Rows.Frozen;
		}

		private void gridControl2_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
		{
			// The update bracket is closed in gridControl2_AfterSort.
			FireBeginUpdate(locTextTabellensortierungAendern);
		}

		#region AdditionalUserControl GridControl

		public int CurrentContextColumn { get { return currentContextColumn; } }

		private void mnuColumnHeader_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Fixing needs a column past the header columns; unfixing needs at least one fixed
			// column.
			mnuFix.Enabled = (currentContextColumn > HeaderColCount - 1);
			mnuUnfix.Enabled = (m_Grid.Cols.Fixed > 0);

			mnuShowSum.Checked = TopRowSpecial.IsSum();
			toolShowSum.Checked = TopRowSpecial.IsSum();
			toolShowAverage.Checked = TopRowSpecial.IsAverage();

			mnuColumnRename.Enabled = CanRenameColumn;

			bool inColumnHeader = (currentContextColumn >= m_Grid.Cols.Fixed);
			mnuSortDesc.Enabled = inColumnHeader && AllowSorting;
			mnuSortAsc.Enabled = inColumnHeader && AllowSorting;
			mnuSpalte.Enabled = inColumnHeader;
			mnuFilter.Enabled = inColumnHeader;

			bool inRowHeader = (currentContextRow >= HeaderRowCount);

			mnuFilterAuswahl.Enabled = inRowHeader;
			mnuFilterNotAuwahl.Enabled = inRowHeader;

			mnuSpalten.Enabled = inColumnHeader;

			// The bounds check guards the Cols lookups; sorting needs both the grid and the column
			// to allow it, and the check marks show the current sort direction.
			if (inColumnHeader && currentContextColumn < m_Grid.Cols.Count)
			{
				mnuSortAsc.Enabled = (m_Grid.Cols[currentContextColumn].AllowSorting && AllowSorting);
				mnuSortDesc.Enabled = (m_Grid.Cols[currentContextColumn].AllowSorting && AllowSorting);
				mnuSortAsc.Checked = ((m_Grid.SortColumn == m_Grid.Cols[currentContextColumn]) &&
					m_Grid.Cols[currentContextColumn].Sort == C1.Win.C1FlexGrid.SortFlags.Ascending);
				mnuSortDesc.Checked = ((m_Grid.SortColumn == m_Grid.Cols[currentContextColumn]) &&
					m_Grid.Cols[currentContextColumn].Sort == C1.Win.C1FlexGrid.SortFlags.Descending);

				var columnHandler = GridColumns[m_Grid.Cols[currentContextColumn]].ColumnHandler as TypeEditorColumnHandler;

				// Columns with a type-editor handler show the formatted-value toggle in place of
				// the view submenu.
				mnuAnsicht.Visible = columnHandler == null;
				toolTypeEditorFormated.Visible = columnHandler != null;

				if (columnHandler != null)
					toolTypeEditorFormated.Checked = columnHandler.PaintValue;

				mnuSpalte.Text = string.Format(locTextFmtSpalte_0_, GridColumns[currentContextColumn].Caption);
				mnuFilter.Text = string.Format(locTextFmtFilter_0_, GridColumns[currentContextColumn].Caption);
			}
		}

		private void toolTypeEditorFormated_Click(object sender, EventArgs e)
		{
			// The row-header column and columns without a type-editor handler are ignored; the
			// toggle is wrapped in an update bracket, and Invalidate repaints the cells in the new
			// mode.
			if (currentContextColumn < 1)
				return;
			TypeEditorColumnHandler columnHandler = GridColumns[m_Grid.Cols[currentContextColumn]].ColumnHandler as TypeEditorColumnHandler;
			if (columnHandler == null)
				return;
			FireBeginUpdate(locTextSpaltenanzeige);
			try
			{
				columnHandler.PaintValue = !columnHandler.PaintValue;
				toolTypeEditorFormated.Checked = columnHandler.PaintValue;
				m_Grid.Invalidate();
			}
			finally
			{
				FireEndUpdate();
			}
		}
		#endregion
	}
}
