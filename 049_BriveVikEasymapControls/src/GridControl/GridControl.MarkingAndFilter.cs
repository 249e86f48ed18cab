/*
 * Turns grid selection and mouse hover into per-row RowState values in the filter's row-state
 * column, and handles the filter and island-filter menus. Selection arrives as MarkChanged, which
 * the control handles itself; GridMarkChanged maps the grid rows in the range to data indices and
 * passes them to SelectRows, which writes the On state. Hover goes through
 * RowState_MouseHoverChanged and GridMouseHoverChanged to HighlightRow, which writes the Mouse
 * state, and HighlightedRows writes the Highlighted state. InitializeComponentRowstate has to run
 * before any of this takes effect, and _MarkChangedEnabled gates every MarkChanged raise. The
 * filter commands wrap their changes between FireBeginUpdate and FireEndUpdate, and the finally
 * blocks make sure the end call always runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using C1.Win.C1FlexGrid;
using BriveVik.Common.Help;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls;
using BriveVik.WindowlessComponents;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Theming.Winforms;

using BriveVik.Common.Controls.Localization;
using BriveVik.Undo;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Drawing;

using BriveVik.Easymap.Controls.GridControl.Filter;


using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.GridControl
{
	using TriState = BriveVik.Data.Common.Columns.RowState.TriState;
	/// <summary>
	/// Implements a selectable, filterable collection of objects.
	/// </summary>
	public partial class GridControl
	{
		#region Rowchange Event Suchen

        /// <summary>
        /// Raised only through FireMarkChanged; the control also subscribes to it itself in
        /// InitializeComponentRowstate.
        /// </summary>
        public event EventHandler<MarkChangedEventArgs> MarkChanged;
        /// <summary>
        /// Each call raises the gate counter by one, so the event fires only once Enable calls
        /// outnumber Disable calls.
        /// </summary>
        protected void EnableMarkChanged()
        {
            this._MarkChangedEnabled++;
        }
        /// <summary>
        /// The counter is clamped at zero, so extra Disable calls leave no debt that later Enable
        /// calls would have to repay.
        /// </summary>
        protected void DisableMarkChanged()
        {
            this._MarkChangedEnabled--;
            if (this._MarkChangedEnabled < 0)
                this._MarkChangedEnabled = 0;
        }
        /// <summary>
        /// GridMarkChanged reads the modifier keys from these args, not from the live keyboard, so
        /// the caller must capture them when the range changes.
        /// </summary>
        public class MarkChangedEventArgs : EventArgs
        {
            public C1.Win.C1FlexGrid.RangeEventArgs RangeArgs { get; set; }
            public Keys ModifierKeys { get; set; }
        }
        private void FireMarkChanged(Keys modifierKeys, RangeEventArgs args)
        {

            // The event is dropped without notice when the gate is closed, no one subscribes, the
            // control is deleted, or there is no Filter.
            if (this._MarkChangedEnabled <= 0 || this.MarkChanged == null || this.Deleted || this.Filter==null)
                return;            
            this.MarkChanged(this, new MarkChangedEventArgs() { RangeArgs = args, ModifierKeys = modifierKeys });
        }

        /// <summary>
        /// Wires hover highlighting and the control's own mark handler, and turns off the
        /// keep-marked-rows behaviour by default.
        /// </summary>
        private void InitializeComponentRowstate()
        {
            this.MouseHoverChanged += new EventHandler<GridMouseHoverChangedArgs>(this.RowState_MouseHoverChanged);
			this.MarkChanged += GridControl_MarkChanged;
			this.MarkChangedNoResetOnMarkedRows = false;
        }

		private void GridControl_MarkChanged(object sender, MarkChangedEventArgs e)
		{
			GridMarkChanged(this, e);
		}

		/// <summary>
		/// When true, a plain click with no modifier keys on one row whose On state is already
		/// defined leaves the marks unchanged.
		/// </summary>
		public bool MarkChangedNoResetOnMarkedRows { get; set; }

        /// <summary>
        /// Both ends must be data rows, below the header and inside Rows.Count; with HeaderRowCount
        /// 1 and 10 rows, range 3..9 passes while 0..4 and 3..10 fail.
        /// </summary>
        protected static bool RangeValidRows(GridControl grid, C1.Win.C1FlexGrid.CellRange range)
        {
            return range.r1 >= grid.HeaderRowCount && range.r2 >= grid.HeaderRowCount &&
                range.r1 < grid.m_Grid.Rows.Count && range.r2 < grid.m_Grid.Rows.Count;
        }

        /// <summary>
        /// Returns without effect while the filter list is changing or when there is no row-state
        /// column; exceptions are reported and not rethrown.
        /// </summary>
        internal static void GridMarkChanged(GridControl m_Grid, MarkChangedEventArgs e)
        {
            if (m_Grid.IsNullOrDeleted() || m_Grid.Filter==null)
                return;
            if (m_Grid.Filter.ListChanging)
                return;
            BriveVik.Data.Common.Column rsCol = m_Grid.Filter.Columns.RowStateColumn();
            if (rsCol == null)
                return;

            try
            {
                if (e.RangeArgs != null && RangeValidRows(m_Grid, e.RangeArgs.NewRange))
                // Bereich (also bestimmt zeilenweise) ist zu markieren
                {
                    // Uses exact equality, so Shift or Control alone toggles with XOR, while
                    // Shift+Control together counts as neither and gives Set.
                    bool bMarkToEnd = e.ModifierKeys == Keys.Shift || e.ModifierKeys == Keys.Control;

                    List<int> lRows = new List<int>();
                    int min, max;

                    C1.Win.C1FlexGrid.CellRange rnge = e.RangeArgs.NewRange;
                    rnge.Normalize();
                    // min and max come from NewRange itself, so a range from row 7 up to row 4
                    // still covers rows 4 through 7.
                    min = Math.Min(e.RangeArgs.NewRange.r1, e.RangeArgs.NewRange.r2);
                    max = Math.Max(e.RangeArgs.NewRange.r1, e.RangeArgs.NewRange.r2);
                    for (int n = min; n <= max; n++)
                    {
                        // The row-state column is indexed by data row, so each visible grid row is
                        // translated through DataIndex.
                        lRows.Add(m_Grid.Grid.Rows[n].DataIndex);
                    }
					// The keep-marked check applies only to a single-row range; multi-row ranges
					// always go to SelectRows.
					if (lRows.Count == 1 && ShouldCancelMarkChanged(m_Grid, rsCol, e, lRows[0]))
					{
						return;
					}
						
                    SelectRows(m_Grid, lRows.ToArray(), bMarkToEnd ? RowStateMode.XOR : RowStateMode.Set);
                }
                else
                {
                    // With no valid range the current selection is used, and an empty selection
                    // makes SelectRows write Undefined to data row 0.
                    int[] rows = m_Grid.SelectedDataRowIndizies;
					if (rows.Length == 1 && ShouldCancelMarkChanged(m_Grid, rsCol, e, rows[0]))
					{
						return;
					}
					SelectRows(m_Grid, rows, RowStateMode.Set);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

		/// <summary>
		/// Reads the row's value through the column's PropertyDescriptor on the filter item, and
		/// cancels only when all three conditions hold: no modifier keys, the option is on, and the
		/// On state is defined.
		/// </summary>
		private static bool ShouldCancelMarkChanged(GridControl m_Grid, BriveVik.Data.Common.Column rsCol, MarkChangedEventArgs e, int rowIndex)
		{
			if (e.ModifierKeys == Keys.None && m_Grid.MarkChangedNoResetOnMarkedRows)
			{
				object oRow = m_Grid.Filter[rowIndex];
				var dataValue = rsCol.PropertyDescriptor.GetValue(oRow);
				if (dataValue is RowState rsValue)
				{
					var value = rsValue.GetRowState(RowStateType.On);
					if (value.State != TriState.Undefined)
					{
						// Im einfachen Selectfall (click) soll nicht ein bereits vorhandener Wert zurückgenommen werden
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Does nothing when the current grid row already has a defined On state, and, unlike
		/// SelectRows, an empty selection leaves the marks as they are.
		/// </summary>
		internal static void TransferSelectionToMark(GridControl m_Grid, int currentRow)
		{
			if (m_Grid.Deleted || m_Grid.Filter == null)
				return;
			if (m_Grid.Filter.ListChanging)
				return;
			BriveVik.Data.Common.Column rsCol = m_Grid.Filter.Columns.RowStateColumn();
			if (rsCol == null)
				return;
			// Row 0 and negative indices skip the already-marked check and go straight to
			// transferring the selection.
			if (currentRow > 0)
			{
				int idx = m_Grid.Grid.Rows[currentRow].DataIndex;
				var dataValue = rsCol[idx];
				if (dataValue is RowState rsValue)
				{
					var value = rsValue.GetRowState(RowStateType.On);
					if (value != null && value.State != TriState.Undefined)
					{
						// Im einfachen Selectfall (click) soll nicht ein bereits vorhandener Wert zurückgenommen werden
						return;
					}
				}
			}
			int[] dataIds = m_Grid.SelectedDataRowIndizies;
			if(dataIds==null || dataIds.Length==0)
				return;
			SelectRows(m_Grid, dataIds, RowStateMode.Set);

			// gleichberechtigt neben Rowindex kann auch Mark gesetzt sein. 
			// hier wir die Markierung von den Datensätzen auf den aktuellen Datensatz erweitert.
			m_Grid.m_Grid.Invalidate();
		}

		/// <summary>
		/// Works like GridMarkChanged but reads the live Control.ModifierKeys and has no single-row
		/// cancel; EventArgs that are not range args fall back to the selection.
		/// </summary>
		internal static void GridSelectionChanged(GridControl m_Grid, EventArgs e)
        {
            if (m_Grid.Deleted || m_Grid.Filter==null)
                return;
            if (m_Grid.Filter.ListChanging)
                return;

            BriveVik.Data.Common.Column rsCol = m_Grid.Filter.Columns.RowStateColumn();
            if (rsCol == null)
                return;

            try
            {

                C1.Win.C1FlexGrid.RangeEventArgs rngE = e as C1.Win.C1FlexGrid.RangeEventArgs;
                if (rngE!=null && RangeValidRows(m_Grid, rngE.NewRange))
                {
                    bool bMarkToEnd = (Control.ModifierKeys == Keys.Shift || Control.ModifierKeys == Keys.Control);

                    List<int> lRows = new List<int>();
                    C1.Win.C1FlexGrid.CellRange rnge = rngE.NewRange;
                    rnge.Normalize();
                    int min = Math.Min(rngE.NewRange.r1, rngE.NewRange.r2);
                    int max = Math.Max(rngE.NewRange.r1, rngE.NewRange.r2);
                    for (int n = min; n <= max; n++)
                    {
                        lRows.Add(m_Grid.Grid.Rows[n].DataIndex);
                    }
                    SelectRows(m_Grid, lRows.ToArray(), bMarkToEnd ? RowStateMode.XOR : RowStateMode.Set);
                }
                else
                {
                    int[] rows = m_Grid.SelectedDataRowIndizies;

                    SelectRows(m_Grid, rows, RowStateMode.Set);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// The rows of the rows state of the column in the filter.
        /// </summary>
        /// <param name="m_Grid"></param>
        /// <param name="rows"></param>
        /// <param name="mode"></param>
        private static void SelectRows(GridControl m_Grid, int[] rows, RowStateMode mode, bool doNetSetValueIfAlreadySet = false)
        {
            TriState value = TriState.Yes;
			bool reset = false;
            // An empty row list over a non-empty filter becomes one write of Undefined to data row
            // 0, flagged as a reset so the single-row rules are skipped.
            if ((rows.Length==0) && (m_Grid.Filter.Count > 0))
            {
                rows = new int[1];
                value = TriState.Undefined;
				reset = true;
            }
            BriveVik.Data.Common.Column rsCol = m_Grid.Filter.Columns.RowStateColumn();
            // BeginUpdate and EndUpdate are sent to the first row's RowState to bracket the batch;
            // the finally block sends EndUpdate even after the early return below.
            RowState rsFirst = rows.Length == 0 ? null : rsCol[rows[0]] as RowState;

            if (rsFirst != null)
            {
                rsFirst.SetRowState(new RowStateValue(RowStateType.BeginUpdate, TriState.Yes));
            }
            try
            {
                foreach (var row in rows)
                {
					object dataItem = rsCol[row];
                    RowState rs = dataItem as RowState;
                    if (rs != null)
					{
						// A single XOR on a row whose On state is already defined writes
						// Undefined, so Ctrl-clicking a marked row unmarks it; with
						// doNetSetValueIfAlreadySet the write is skipped instead.
						if (rows.Length == 1 && !reset)
						{
							// Sonderbehandlung des Einfachselect (nur eine Zeile). 
							// Hier soll der bereits bestehende Wert nicht zurückgenommen werden
							var rsval = rs.GetRowState(RowStateType.On);
							if (doNetSetValueIfAlreadySet && rsval != null && rsval.State != TriState.Undefined)
								return;
							if (rsval != null && rsval.State != TriState.Undefined && mode == RowStateMode.XOR)
								value = TriState.Undefined;
						}

                        rs.SetRowState(new RowStateValue()
                        {
                            Mode = mode,
                            Type = RowStateType.On,
                            State = value
                        });
                    }

                    // From the second row on, the mode is XOR whatever the caller passed.
                    mode = RowStateMode.XOR;
                }
            }
            finally
            {
                if (rsFirst!=null)
                    rsFirst.SetRowState(new RowStateValue(RowStateType.EndUpdate, TriState.Yes));
            }
        }
	
		/// <summary>
		/// rowIndex is a data index, and a negative value clears the hover highlight (see the
		/// static overload).
		/// </summary>
		public void HighlightRow(int rowIndex)
		{
			HighlightRow(this, rowIndex);
		}

		/// <summary>
		/// Backing field, stored as given even when no row state can be written.
		/// </summary>
		private int[] _HighlightedRows;

		/// <summary>
		/// Grid rows (not data rows) shown highlighted. Setting it replaces the previous highlight;
		/// null or an empty array clears it.
		/// </summary>
		public int[] HighlightedRows
		{
			get { return _HighlightedRows; }
			set
			{
				_HighlightedRows = value;
				BriveVik.Data.Common.Column rsCol = Filter?.Columns.RowStateColumn();
				if (rsCol == null || Filter.Count <= 0)
					return;
				var dataRows = new List<int>();
				foreach (int row in value ?? new int[0])
				{
					// Grid rows that are out of range or have a negative DataIndex are ignored.
					if (row >= 0 && row < m_Grid.Rows.Count && m_Grid.Rows[row].DataIndex >= 0)
						dataRows.Add(m_Grid.Rows[row].DataIndex);
				}
				// With no usable rows, data row 0 serves as the update anchor and as the target of
				// the clearing write.
				RowState rsFirst = rsCol[dataRows.Count > 0 ? dataRows[0] : 0] as RowState;
				if (rsFirst == null)
					return;
				rsFirst.SetRowState(new RowStateValue(RowStateType.BeginUpdate, TriState.Yes));
				try
				{
					if (dataRows.Count == 0)
						rsFirst.SetRowState(new RowStateValue() { Mode = RowStateMode.Replace, Type = RowStateType.Highlighted, State = TriState.Undefined });
					// The first row replaces the old highlight, the others are added to it.
					RowStateMode mode = RowStateMode.Replace;
					foreach (int dataRow in dataRows)
					{
						RowState rs = rsCol[dataRow] as RowState;
						if (rs != null)
							rs.SetRowState(new RowStateValue() { Mode = mode, Type = RowStateType.Highlighted, State = TriState.Yes });
						mode = RowStateMode.Add;
					}
				}
				finally
				{
					rsFirst.SetRowState(new RowStateValue(RowStateType.EndUpdate, TriState.Yes));
				}
				// Repaints so the new highlight shows at once.
				m_Grid.Invalidate();
			}
		}

		/// <summary>
		/// A negative index writes Mouse Undefined to data row 0 unconditionally; otherwise a row
		/// whose Mouse state is already defined is left alone, which avoids rewriting the same
		/// hover.
		/// </summary>
		internal static void HighlightRow(GridControl m_Grid, int rowIndex)
        {
            BriveVik.Data.Common.Column rsCol = m_Grid.Filter.Columns.RowStateColumn();
            if (rsCol == null)
                return;

            try
            {
                TriState value = TriState.Yes;
                bool bAlways = false;
                if (rowIndex < 0)
                {
                    if (m_Grid.Filter.Count <= 0)
                        return;
                    rowIndex = 0;
                    value = TriState.Undefined;
                    bAlways = true;
                }
                object dataItem = rsCol[rowIndex];
                RowState rs = dataItem as RowState;
                if (rs != null)
                {
                    TriState triVal = (TriState)rs.GetRowState(RowStateType.Mouse);
                    if (triVal != TriState.Undefined && !bAlways)
                        return;

                    rs.SetRowState(new RowStateValue()
                    {
                        Mode = RowStateMode.Set,
                        Type = RowStateType.Mouse,
                        State = value
                    });
                }				
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }
        private void RowState_MouseHoverChanged(object sender,  GridMouseHoverChangedArgs e)
        {
            if (this.Deleted)
                return;
            GridMouseHoverChanged(this, e);            
            
        }

        /// <summary>
        /// Entering a data row, or moving from column 0 into a data column of the same row,
        /// highlights that row's data index. Moving onto a header row or column 0 clears the
        /// highlight; with NewRow 5 and column 0 to 2 it highlights, and back to 0 it clears.
        /// </summary>
        internal static void GridMouseHoverChanged(GridControl m_Grid, GridMouseHoverChangedArgs e)
        {
            if (m_Grid.Deleted || m_Grid.Filter == null)
                return;

            try
            {
                int rowIndex = -1;
                if (e.NewRow >= m_Grid.HeaderRowCount)
                {
                    if (e.RowChanged || (e.ColChanged && (e.OldCol == 0 && e.NewCol > 0)))
                    {
                        if (e.NewCol > 0)
                        {
                            rowIndex = m_Grid.Grid.Rows[e.NewRow].DataIndex;
                            HighlightRow(m_Grid, rowIndex);
                        }
                    }
                }
                if (e.NewRow < m_Grid.HeaderRowCount || e.NewCol <= 0)
                {
                    if (e.RowChanged || e.ColChanged)
                    {
                        HighlightRow(m_Grid, -1);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }
        #endregion

        #region Editieren des Filterausdrucks

        /// <summary>
        /// The event is static, so handlers see edit requests from every grid; the sender
        /// identifies which grid asked.
        /// </summary>
        public static event EventHandler EditFilter;

		/// <summary>
		/// Clearing FilterExpression sits between FireBeginUpdate and FireEndUpdate with a
		/// localized label, and finally guarantees the closing call.
		/// </summary>
		public void RemoveFilter()
		{
			FireBeginUpdate(locTextFilterEntfernen);
			try
			{
				this.FilterExpression = null;
			}
			finally
			{
				FireEndUpdate();
			}
		}

		internal void DoEditFilter()
        {
            FireBeginUpdate(locTextFilterBearbeiten);
            try
            {
                if (EditFilter != null)
                    EditFilter(this, EventArgs.Empty);
            }
            finally
            {
                FireEndUpdate();
            }
        }

        #endregion

        #region Basisimplementierung des Filterns
        /// <summary>
        /// Setting the current value is a no-op; after UpdateFilterEnabled the asserts check that
        /// the command and tool item visibility match the value.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowFilterModified
        {
            get { return this.m_bShowFilterModified; }
            set
            {
                if (value == ShowFilterModified)
                    return;

                this.m_bShowFilterModified = value;
                UpdateFilterEnabled();

				TraceHelper.Assert(this.cmdSetFilterModified.Visible == value, false);
				TraceHelper.Assert(this.toolFilterModified.Available == value, false);
			}
        }

        /// <summary>
        /// Errors are shown to the user in a dialog rather than propagated.
        /// </summary>
        internal void SetFilterMode(FilterMode mode)
        {
            try
            {
                FireBeginUpdate(locTextFilterInsel);

                try
                {
                    this.ApplyColumnFilter(mode, false);
                }
                finally
                {
                    this.FireEndUpdate();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex, null);
            }
        }

		/// <summary>
		/// Handlers fill Items to supply the path/column entries of the island-filter dropdown.
		/// </summary>
		public event EventHandler<QueryClipMapFilterArgs> QueryClipMapFilter;

		public class QueryClipMapFilterArgs : EventArgs
		{
			internal QueryClipMapFilterArgs()
			{

			}
			public List<QueryClipMapFilterItem> Items { get; } = new List<QueryClipMapFilterItem>();
			public class QueryClipMapFilterItem
			{
				public string Path;
				public string ColumnName;
			}
		}

		/// <summary>
		/// Rebuilds the dropdown each time it opens, keeping only the first item. A separator goes
		/// in before the first added entry only, and an entry is checked when both path and column
		/// match the current island settings.
		/// </summary>
		private void toolFilterInseldarstellung2_DropDownOpening(object sender, EventArgs e)
		{
			toolFilterInseldarstellungAuto.Checked = FilterExpression?.StartsWith("Visible")??false;
			while (this.toolFilterInseldarstellung2.DropDownItems.Count > 1)
			{
				this.toolFilterInseldarstellung2.DropDownItems.RemoveAt(1);
			}

			QueryClipMapFilterArgs args = new QueryClipMapFilterArgs();
			this.QueryClipMapFilter?.Invoke(this, args);
			foreach (var item in args.Items)
			{
				// Backslashes show as slashes only in the caption; the Tag keeps the item with its
				// original path.
				string strPath = item.Path?.Replace("\\", "/");
				var toolitem = new ToolStripMenuItem(strPath);
				toolitem.Tag = item;
				toolitem.Click += this.QueryClipMapFilterItem_Click;
				if (item.Path == FilterInselPath && item.ColumnName==FilterInselColumnName)
				{
					toolitem.Checked = true;
				}
				if (toolFilterInseldarstellung2.DropDownItems.Count == 1)
					toolFilterInseldarstellung2.DropDownItems.Add(new ToolStripSeparator());
				this.toolFilterInseldarstellung2.DropDownItems.Add(toolitem);
			}
		}

		/// <summary>
		/// Stores the chosen path and column before applying the Visible filter, since the filter
		/// is applied after they are set.
		/// </summary>
		private void QueryClipMapFilterItem_Click(object sender, EventArgs e)
		{
			try
			{
				this.FireBeginUpdate(this.locTextFilterInsel);
				try
				{
					QueryClipMapFilterArgs.QueryClipMapFilterItem item = (QueryClipMapFilterArgs.QueryClipMapFilterItem)((ToolStripMenuItem)sender).Tag;
					((ToolStripMenuItem)sender).Checked = true;
					this.FilterInselPath = item.Path;
					this.FilterInselColumnName = item.ColumnName;

					this.ApplyColumnFilter(FilterMode.Visible, true);
				}
				finally
				{
					this.FireEndUpdate();
				}
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, null);
			}
		}

		/// <summary>
		/// Clears the stored path and column first, so the Visible filter is applied without a
		/// chosen island source.
		/// </summary>
		private void toolFilterInseldarstellungAuto_Click(object sender, EventArgs e)
		{
			var mode = FilterMode.Visible;
			try
			{
				this.FireBeginUpdate(this.locTextFilterInsel);
				try
				{
					FilterInselPath = null;
					FilterInselColumnName = null;
					this.ApplyColumnFilter(mode, true);
				}
				finally
				{
					this.FireEndUpdate();
				}
			}
			catch(Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, null);
			}
		}

		private class LastFilterSettings
        {
            public string Expression { get; set; }
            public Dictionary<string, IColumnFilterExpression> ColumnFilters { get; set; }
        }
        #endregion

        /// <summary>
        /// The three Filter... names share the value of Visible and compare equal to it.
        /// </summary>
        public enum FilterMode
        {
            Undefined,
            None,
            Visible,
            Selected,
            Modified,

            // Names used by the data binder; implicit ("Visible") and explicit ("GetVisible(") are told apart by the expression.
            FilterVisible = Visible,
            FilterImplicitVisible = Visible,
            FilterExplicitVisible = Visible
        }
        private enum SelectAllAction
        {
            All,
            Marked,
            None,
        }

        /// <summary>
        /// Raised with a grid column; a handler may set Converter, which is left null otherwise.
        /// </summary>
        public class ConverterForExportRequestedEventArgs : EventArgs
        {
            internal ConverterForExportRequestedEventArgs(GridColumn gridColumn)
            {
                this.GridColumn = gridColumn;
            }
            public GridColumn GridColumn { get; private set; }
            public TypeConverter Converter { get; set; }
        }
    }
}
