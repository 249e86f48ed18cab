/*
 * Shows a collection of calculated-column properties in a grid, one row per property with its icon
 * and caption, and keeps the grid and the collection in step. SyncToGrid rebuilds every row from
 * the collection and stores each property in its row's Tag. SyncFromGrid clears the collection and
 * refills it from the rows. The counter m_nCellValueChanging marks changes made by the code
 * itself, so the grid's event handlers don't sync back during them. Editing the calculation itself
 * is left to subscribers of EditCalculatedColumn.
 */
using static BriveVik.Drawing.SizeScaleExtensions;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
{
	[ToolboxItem(false)]
	public partial class CalcColumnDefPanel : UserControl
	{
		private DataSourceBase m_ds;
		private NotifyingCollection<BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty> m_colProps;
		/// <summary>
		/// Counts nested programmatic grid changes; while it is above zero, CellValueChanged and
		/// RowsRemoved don't call SyncFromGrid.
		/// </summary>
		private int m_nCellValueChanging;

		public CalcColumnDefPanel()
		{
			// m_colProps is still null here, so a grid event raised while the designer code builds
			// the grid must not reach SyncFromGrid, which would call Clear on null.
			m_nCellValueChanging++;
			InitializeComponent();
			m_nCellValueChanging--;
			ColumnIcon.Width = 24;
			ColumnIcon.Resizable = DataGridViewTriState.False;
			ColumnIcon.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			ColumnEditBerechnung.Width = 70;
			ColumnEditBerechnung.Resizable = DataGridViewTriState.False;
			ColumnEditBerechnung.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dataGridView1.Tag = this;
		}

		public void AutoResizeColumns()
		{
		}

		public DataSourceBase DataSource
		{
			get
			{
				return m_ds;
			}

			set
			{
				m_ds = value;
			}
		}

		private IEnumerable<Column>	Columns
		{
			get
			{
				// Yields null when no data source is set.
				if (DataSource != null)
					return DataSource.VisibleConvertibleColumns();
				return null;
			}
		}

		public NotifyingCollection<BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty>	ColumnProperties
		{
			get
			{
				return m_colProps;
			}

			set
			{
				// Replacing the collection rebuilds all rows but doesn't raise
				// ColumnPropertiesModified.
				m_colProps = value;
				SyncToGrid();
			}
		}

		public event EventHandler	ColumnPropertiesModified;

		private static BriveVik.Drawing.IImage GetIcon(BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty colProp)
		{
			// Falls back to DefaultExpression when the extended properties hold no expression
			// function; the icon is requested at 16x16, scaled by the current auto-scale factor,
			// on white.
			BriveVik.Data.Common.Views.Editors.IExpressionFunction ef = EMViewEditorHost.GetExpressionFunctionFromExtendedProperties(colProp.ExtendedProperties, null);
			if (ef == null)
				ef = new DefaultExpression();
			return ((BriveVik.Common.Graphics.IIconProvider)ef).GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(new BriveVik.Drawing.Size(16, 16).Scale(System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null).FromGDI()), BriveVik.Drawing.Color.White, BriveVik.Drawing.Winforms.WinformsFactory.Default));
		}

		private void SyncToGrid()
		{
			// Clearing rows raises RowsRemoved; without the counter SyncFromGrid would refill
			// m_colProps from the now empty grid and lose it before the loop below reads it.
			m_nCellValueChanging++;
			try
			{
				dataGridView1.Rows.Clear();
			} 
			finally
			{
				m_nCellValueChanging--;
			}

			if (m_colProps == null)
				return;

			List<DataGridViewRow> lst = new List<DataGridViewRow>();

			foreach (BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty cp in m_colProps)
			{
				DataGridViewRow r = new DataGridViewRow();
				r.CreateCells(dataGridView1);
				BriveVik.Drawing.IImage icn = GetIcon(cp);
				// Values fill the cells in column order: icon, then name; the edit button shows
				// its column text.
				r.SetValues(icn.ToGDI(), cp.Caption);
				// SyncFromGrid and CellClick get the property object back from here.
				r.Tag = cp;
				lst.Add(r);
			}

			m_nCellValueChanging++;
			dataGridView1.Rows.AddRange(lst.ToArray());
			m_nCellValueChanging--;
		}

		/// <summary>
		/// Rebuilds the collection in row order, reusing each row's tagged property and creating
		/// one for untagged rows. Rows whose name cell holds no string are dropped, e.g. a tagged
		/// row "A" and a fresh empty row give the collection [A].
		/// </summary>
		private void SyncFromGrid()
		{
			m_colProps.Clear();

			foreach (DataGridViewRow r in dataGridView1.Rows)
			{
				BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty cp = r.Tag as BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty;
				if (cp == null)
					cp = new BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty();

				string colname = r.Cells[ColumnName.Name].Value as string;
				if (colname != null)
				{
					cp.Caption = colname;
					m_colProps.Add(cp);
				}
			}
		}

		private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (m_nCellValueChanging > 0)
				return;
			SyncFromGrid();
			ColumnPropertiesModified?.Invoke(this, EventArgs.Empty);
		}

		private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
		}

		public event EventHandler<CalcColumnDefPanel.EditCalculatedColumnArgs> 	EditCalculatedColumn;

		/// <summary>
		/// Creates a definition named "BER_" plus a new GUID and passes it to subscribers, which
		/// may fill in or replace the property; nothing is added if they cancel or leave the
		/// expression empty.
		/// </summary>
		public void AddNew(IExpressionFunction ef)
		{
			ColumnDefinition cd = new ColumnDefinition();
			cd.IsExpressionColumn = true;
			cd.Caption = DynamicBasisdatenView_Resources.CapBerechnung;
			cd.Name = "BER_" + Guid.NewGuid().ToString();
			BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty cp = new BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty(cd);
			// bei Edit Aufruf einfügen
			EditCalculatedColumnArgs ev = new EditCalculatedColumnArgs();
			ev.CalcProperties = cp;
			ev.ExpressionFunction = ef;
			EditCalculatedColumn?.Invoke(this, ev);

			if (ev.Cancel || string.IsNullOrEmpty(ev.CalcProperties.Expression))
				return;

			// Applied to cd, the definition created above.
			if (!ef.SerializeSettings)
				EMViewEditorHost.SetExpressionFunctionFromExtendedProperties(cd.ExtendedProperties, null);

			ColumnProperties.Add(ev.CalcProperties);
			SyncToGrid();
		}

		/// <summary>
		/// Adds an empty row; it has no caption yet, so SyncFromGrid leaves it out of the
		/// collection until a name is typed.
		/// </summary>
		public void AddNew()
		{
			if (Columns.Count() == 0)
				return;

			m_nCellValueChanging++;
			int index = dataGridView1.Rows.Add();
			m_nCellValueChanging--;
			dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
			SyncFromGrid();
		}

		/// <summary>
		/// Selected rows are copied to an array first because removing rows changes the collection
		/// being enumerated; the counter turns the per-row RowsRemoved syncs into one sync
		/// afterwards.
		/// </summary>
		public void RemoveSelection()
		{
			m_nCellValueChanging++;
			foreach (DataGridViewRow row in dataGridView1.Rows.Cast<DataGridViewRow>().Where(r => r.Selected).ToArray())
				dataGridView1.Rows.Remove(row);
			m_nCellValueChanging--;
			SyncFromGrid();
		}

		/// <summary>
		/// Handles rows deleted by the user; no ColumnPropertiesModified is raised here.
		/// </summary>
		private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (m_nCellValueChanging > 0)
				return;
			SyncFromGrid();
		}

		private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Reports the error and stops the grid from throwing it.
			TraceHelper.TraceAndReportError(e.Exception, true, true);
			e.ThrowException = false;
		}

		private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing on every dirty change makes CellValueChanged fire while editing, not only
			// when the cell is left.
			dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// Row index -1 is the header row.
			if (e.ColumnIndex != ColumnEditBerechnung.Index || e.RowIndex < 0)
				return;

			DataGridViewRow r = this.dataGridView1.Rows[e.RowIndex];
			BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty cp = r.Tag as BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty;
			if (cp == null)
				return;

			EditCalculatedColumnArgs args = new EditCalculatedColumnArgs();
			args.CalcProperties = cp;
			EditCalculatedColumn?.Invoke(this, args);
			if (args.Cancel)
				return;

			// A subscriber may replace CalcProperties. Writing the caption raises CellValueChanged
			// with the counter at zero, which syncs and raises ColumnPropertiesModified before the
			// final sync.
			r.Tag = args.CalcProperties;
			if (args.CalcProperties != null && ColumnName != null && r.Cells[ColumnName.Name] != null)
				r.Cells[ColumnName.Name].Value = args.CalcProperties.Caption;
			SyncFromGrid();
		}

		/// <summary>
		/// Cancel lets a handler discard the edit; ExpressionFunction is set only by
		/// AddNew(IExpressionFunction).
		/// </summary>
		public class EditCalculatedColumnArgs : EventArgs
		{
			public BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.BerechneteSpalteColumnProperty CalcProperties { get; set; }
			public bool Cancel { get; set; }
			public IExpressionFunction ExpressionFunction { get; set; }
		}
	}
}
