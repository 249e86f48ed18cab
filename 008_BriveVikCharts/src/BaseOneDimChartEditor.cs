/*
 * Edits the segments of a one-dimensional chart through a grid in which each row holds one
 * segment's brush, numeric data column and label. SegmentDefChanged rebuilds the chart's parts
 * from those rows, raises DataColumnNamesChanged, repaints the legend panel and recalculates the
 * sizing sums shown in the property grid. Setting OneDimChart fills the grid from the chart and
 * builds a new SizingPropertiesSurrogate. Setting Table supplies the columns offered in the data
 * column. Several flags mute the grid and counter handlers while code changes rows itself, and
 * DataColumnNames needs both OneDimChart and Table to be set first.
 */
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using BriveVik.Common;
using System.Windows.Forms;
using BriveVik.Common.PropertyGrid;
using BriveVik.Charts.EditorHelper;
using BriveVik.Classify;
using BriveVik.Classify.UI;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.ColorManagement;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.GarlaRio;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using LTComponent = BriveVik.Common.ComponentModel.LTComponent;

using BriveVik.Common.Graphics;
using Keys = System.Windows.Forms.Keys;
using DlgFarbverlauf = BriveVik.Classify.WinForms.UI.DlgFarbverlauf;
using Brush = BriveVik.Drawing.Brush;
using Color = BriveVik.Drawing.Color;
using SolidBrush = BriveVik.Drawing.SolidBrush;
using Win32 = BriveVik.WinApi.Win32;
using PropertyGridHelper = BriveVik.Common.Controls.PropertyEditors.PropertyGridHelper;

namespace BriveVik.Charts
{
	/// <summary>
	/// Base class for editors for primarily one-dimensional charts.
	/// </summary>
	public class BaseOneDimChartEditor : UserControl, IMultiChartEditor, BriveVik.Charts.Winforms.IMultiChartEditor, IPropertyPageValidator, EditorHelper.ISizeColumnNameProperty
	{
		/// <summary>
		/// A typed weak event listener for ChartSizingChanged event. 
		/// </summary>
		GenericWeakEventListener<EventArgs> m_chartSizingChanged = new GenericWeakEventListener<EventArgs>();

		/// <summary>
		/// g_cVMKEYDOWN_0100: WM_KEYDOWN
		/// </summary>
		const int g_cVMKEYDOWN_0100 = 0x100;

		/// <summary>
		/// g_cVMSYSKEYDOWN_0104: WM_SYSKEYDOWN
		/// </summary>
		const int g_cVMSYSKEYDOWN_0104 = 0x104;
		/// <summary>
		/// A counter counting the brushes created for new chart parts.
		/// </summary>
		int nBrush = 1;

		/// <summary>
		/// The chart being edited; SegmentDefChanged replaces its ChartParts with a collection
		/// built from the grid rows.
		/// </summary>
		protected BaseOneDimChart m_pie;
		/// <summary>
		/// While true, SegmentDefChanged returns at once; it is raised while a new chart is loaded,
		/// during add-all and in Dispose.
		/// </summary>
		private bool m_bSettingNewPie;
		/// <summary>
		/// Shown in propertyGridSizing; a new instance is built for each chart assigned to
		/// OneDimChart, and the previous one is disposed.
		/// </summary>
		protected SizingPropertiesSurrogate m_sizingProps;
		protected IDataSource m_dt;
		/// <summary>
		/// Backing field of SizeValueDataColumn, which is appended as the last entry of
		/// DataColumnNames in LastValueIsSizeValue mode.
		/// </summary>
		private string m_sizeValueDataColumn;
		private bool m_bIgnoreDataError;
		/// <summary>
		/// Mutes dataGridView1_RowValidated, which the designer code also wires to
		/// CellValueChanged, so that each cell written by code does not rebuild the chart parts.
		/// </summary>
		private bool m_bIgnoreRowValidated;
		/// <summary>
		/// Raised around code that sets the counter's Value, so that
		/// textBoxAnzahlSegmente_CommitChange does not add or remove rows a second time.
		/// </summary>
		private bool m_bIgnoreNumericUpDown1ValueChanged;

		public BaseOneDimChartEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			m_bIgnoreRowValidated = true;
			// The designer code adds the grid columns and wires CellValueChanged to the row
			// handler, so that handler is muted while the grid is built; the finally clears the
			// flag even if InitializeComponent throws.
			try
			{
				InitializeComponent();
				dataGridView1.MultiSelect = true;
				this.ColBezeichnung.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			}
			finally
			{
				m_bIgnoreRowValidated = false;
			}

			// The chart's SizeRelevantValueCalcChanged is subscribed through this listener in the
			// OneDimChart setter and arrives here as OnChartSizingChanged.
			m_chartSizingChanged.RaisedEvent += OnChartSizingChanged;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Both chart handlers are detached before the chart is disposed; the editor disposes
			// the chart held in m_pie, so that chart should not be used after the editor is gone.
			if (m_pie != null)
			{
				m_pie.PropertyChanged -= m_pie_PropertyChanged;
				m_pie.SizeRelevantValueCalcChanged -= m_chartSizingChanged.EventHandlerUntyped;
				m_pie.Dispose();
			}
			if (m_sizingProps != null)
				m_sizingProps.Dispose();
			if (disposing && components != null)
				components.Dispose();
			// Dropping the event's subscribers releases the references the editor holds to them.
			if (disposing)
				DataColumnNamesChanged = null;
			// Mono's grid removes its rows as it is disposed: the chart keeps its segments.
			m_bSettingNewPie = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Uses a design size of 700×370 scaled by the DPI factor and takes the larger of that and
		/// the proposed size in each dimension. For example, scale 1.5 gives 1050×555, so a
		/// proposed 800×600 yields 1050×600 after rounding up.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			SizeF scale = HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
			Size designSize = new Size(700, 370);
			SizeF scaledSize = new SizeF(designSize.Width * scale.Width, designSize.Height * scale.Height);
			SizeF preferred = new SizeF(Math.Max((float)proposedSize.Width, scaledSize.Width), Math.Max((float)proposedSize.Height, scaledSize.Height));
			return Size.Ceiling(preferred);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+Enter and Alt+Enter are passed on as Shift+Enter.
			bool ctrlEnter = (keyData & Keys.KeyCode) == Keys.Return && (keyData & Keys.Control) == Keys.Control;
			bool altEnter = (keyData & Keys.KeyCode) == Keys.Return && (keyData & Keys.Alt) == Keys.Alt;
			// Ctrl+Enter arrives as WM_KEYDOWN but Alt+Enter as WM_SYSKEYDOWN, so each combination
			// is checked against its own message; && binds tighter than ||.
			if (msg.Msg == g_cVMKEYDOWN_0100 && ctrlEnter || msg.Msg == g_cVMSYSKEYDOWN_0104 && altEnter)
			{
				// In SendKeys notation "+" is Shift and "~" is Enter; returning true keeps the
				// original keystroke from being processed further.
				SendKeys.Send("+~");
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void BaseOneDimChartEditor_Validating(object sender, CancelEventArgs e)
		{
			// Without any segment, the error icon is set on the count box, a beep sounds and the
			// cancel keeps focus in the editor.
			if (OneDimChart == null || OneDimChart.ChartParts.Count == 0)
			{
				errorProvider1.SetError(textBoxAnzahlSegmente, string.Format(localizedTextErrFmtAnzahlIst0.Value, horizontalRule1.Caption));
				Win32.MessageBeep(Win32.MessageBeepStyle.IconHand);
				e.Cancel = true;
				return;
			}
			errorProvider1.SetError(textBoxAnzahlSegmente, null);
		}

		/// <summary>
		/// Gets or sets the chart to be edited.
		/// </summary>
		public BaseOneDimChart OneDimChart
		{
			get { return m_pie; }
			set
			{
				// The sizing handler is detached from the old chart before the reference is
				// replaced.
				if (m_pie != null)
					m_pie.SizeRelevantValueCalcChanged -= m_chartSizingChanged.EventHandlerUntyped;
				
				m_pie = value;
				// A null chart only clears the reference; the grid and the sizing grid keep
				// showing the previous content.
				if (m_pie == null)
					return;

				// Both flags stop SegmentDefChanged and the row handler while the grid is filled
				// from the chart's parts, so partially filled rows are never written back into the
				// chart.
				m_bSettingNewPie = true;
				m_bIgnoreRowValidated = true;

				dataGridView1.Rows.Clear();
				for (int i=0; i<m_pie.PartCount; i++)
				{
					int iRow = dataGridView1.Rows.Add();
					dataGridView1.Rows[iRow].Height = 18;
					ChartPart cp = m_pie.ChartParts[i];
					GridSetFarbe(iRow, cp.Brush);
					GridSetBezeichnung(iRow, cp.Label);
				}

				m_bIgnoreNumericUpDown1ValueChanged = true;
				// The designer limits the counter to 20; a chart with 25 parts raises Maximum to
				// 25 so the row count fits the counter's range.
				textBoxAnzahlSegmente.Maximum = Math.Max(textBoxAnzahlSegmente.Maximum, dataGridView1.Rows.Count);
				textBoxAnzahlSegmente.Value = dataGridView1.Rows.Count;
				m_bIgnoreNumericUpDown1ValueChanged = false;

				m_bSettingNewPie = false;
				m_bIgnoreRowValidated = false;
				// Once the flags are cleared, one rebuild makes chart and grid agree, and empty
				// labels get the caption of the row's column.
				SegmentDefChanged();
				m_pie.PropertyChanged += m_pie_PropertyChanged;
			
				if (m_sizingProps != null)
				{
					m_sizingProps.PropertyChanged -= m_sizingProps_PropertyChanged;
					m_sizingProps.Dispose();
				}
				m_sizingProps = new SizingPropertiesSurrogate(m_pie);
				m_sizingProps.SizeColumnNameProperty = this;
				// DataColumnNames returns null while no table is set, so the first sums may be
				// computed without columns.
				m_sizingProps.RecalcSums(m_dt, DataColumnNames);
				m_sizingProps.AllowUserChangeSizingModel = m_pie.AllowUserChangeSizingModel();
				m_sizingProps.AllowUserSizeValueCalculation = m_pie.AllowUserSizeValueCalculation();
                m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.Unproportional);
                m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.WidthProportional);
                m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.AreaProportional);
				m_sizingProps.SingleChartMode = SingleChartMode;

				// The user-defined reference value lives in the chart's ExtendedProperties with
				// default 0.0, and a stored 0 counts as not set. m_sizingProps_PropertyChanged
				// writes it there.
				if (m_pie.ExtendedProperties["UserDefinedReferenceValue", 0.0] != 0)
					m_sizingProps.UserDefinedValue = m_pie.ExtendedProperties["UserDefinedReferenceValue", 0.0];

				m_sizingProps.PropertyChanged += m_sizingProps_PropertyChanged;
				propertyGridSizing.SelectedObject = m_sizingProps;
				propertyGridSizing.ExpandAllGridItems();

                // The section caption and the button tool tips use the chart's own singular and
                // plural segment names.
                horizontalRule1.Caption = m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.Plural);
                toolTip1.SetToolTip(btnAdd, string.Format(localizedTextFmt_0_einfuegen.Value, m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.Singular)));
                toolTip1.SetToolTip(btnAddAll, string.Format(localizedTextFmtAlle_0_einfuegen.Value, m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.Plural)));
                toolTip1.SetToolTip(btnDel, string.Format(localizedTextFmt_0_loeschen.Value, m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.Singular)));

				m_pie.SizeRelevantValueCalcChanged += m_chartSizingChanged.EventHandlerUntyped;

                // Colour numbering continues after the existing parts: a chart with 4 parts gives
                // the next new row GetNextBrush(5).
                nBrush = m_pie.PartCount+1;
			}
		}

		/// <summary>
		/// Handles the ChartSizingChanged event.
		/// </summary>
		void OnChartSizingChanged(object sender, EventArgs e)
		{
			// Readjust the sums in the sizing pane after the user has manually changed the reference value via dragging the handles. 
			if (m_dt != null && DataColumnNames != null)
				m_sizingProps.RecalcSums(m_dt, DataColumnNames);
		}

		void m_sizingProps_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The value is copied to the chart only when the user edited it, so the OneDimChart
			// setter can restore it for that chart later.
			propertyGridSizing.Refresh();
			if (m_sizingProps.IsUserDefinedValueEdited && m_pie != null)
				m_pie.ExtendedProperties["UserDefinedReferenceValue", 0.0] = m_sizingProps.UserDefinedValue;
		}

		void m_pie_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Chart property changes only affect the legend preview, which is redrawn.
			panel1.Refresh();
		}

		/// <summary>
		/// Override this function to react on displaying a new table.
		/// </summary>
		protected virtual void OnNewTable()
		{
		}

		/// <summary>
		/// Gets the columns in the editor table that can be represented by an UITypeDescriptor for a DataGridView cell.
		/// </summary>
		public IEnumerable<Column> AvailableColumns
		{
			get
			{
				// A lazy iterator over numeric, non-hidden columns of the table, re-evaluated on
				// each enumeration; it yields nothing while no table is set.
				if (Table != null)
				{
                    foreach (Column column in m_dt.Columns)
                    {
						if ( LTComponentHelper.IsNumericType(column.DataType) && !column.Hidden)
							yield return column;
					}
				}
			}
		}

		/// <summary>
		/// Gets the columns in the editor table that can be represented by an UITypeDescriptor for a DataGridView cell.
		/// </summary>
		public IEnumerable<Column> AvailableVisibleColumns
		{
			get
			{
				// Narrows AvailableColumns further to columns whose Visible flag is set.
				foreach (Column dc in AvailableColumns)
				{
					if(dc.Visible)

					yield return dc;
				}
			}
		}

		/// <summary>
		/// Handles a DataSourceRequestedEvent. This is the place where the DataSource property of the
		/// event arguments is set.
		/// </summary>
		private void ColDaten_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
		{
			// The drop-down in ColDaten lists every numeric non-hidden column, including
			// non-visible ones.
			if (Table != null)
				e.DataSource = AvailableColumns;
		}

		private void ColDaten_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
		{
			e.Descriptor = DataColumnUITypeDescriptor.Instance;
		}

		private bool m_bSingleChartMode;

		/// <summary>
		/// The value is kept even without a surrogate and copied into each surrogate the
		/// OneDimChart setter creates later.
		/// </summary>
		public bool SingleChartMode
		{
			get { return m_bSingleChartMode; }
			set
			{
				m_bSingleChartMode = value;
				if (m_sizingProps != null)
					m_sizingProps.SingleChartMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the table where the classification columns are taken from.
		/// </summary>
		public IDataSource Table
		{
			get { return m_dt; }
			set 
			{
                // Assigning the same source again does nothing, so no recalculation takes place.
                if((object)m_dt == (object)value)
					return;
				
                m_dt = value;
				OnNewTable();

				// The sums are recalculated for the new table with MaintainAvgVal off, and it is
				// switched back on afterwards.
				if (m_sizingProps != null)
				{
					m_sizingProps.MaintainAvgVal = false;
					m_sizingProps.RecalcSums(m_dt, DataColumnNames);
					m_sizingProps.MaintainAvgVal = true;
				}

				// Without a chosen size column, the first visible numeric column becomes the size
				// column; FirstOrDefault gives null when none exists.
				if (SizeValueDataColumn == null && Table != null)
					SizeValueDataColumn = AvailableVisibleColumns.Select(_c => _c.Name).FirstOrDefault<string>();
			}
		}

        public float PointToCoordScale
        {
            // Passes straight through to the chart, so OneDimChart must be set before this
            // property is used.
            get { return m_pie.PointToCoordScale; }
            set { m_pie.PointToCoordScale = value; }
        }

		public event EventHandler DataColumnNamesChanged;

		/// <summary>
		/// Override this function to react on setting the DataColumnNames to a new value.
		/// </summary>
		/// <param name="newDataColumnNames"></param>
		protected virtual void OnBeforeSetDataColumnNames(string[] newDataColumnNames)
		{
		}

		/// <summary>
		/// Accessing or setting the datagridform's entries.
		/// </summary>
		public string[] DataColumnNames
		{
			get 
			{
				// Without a table the result is null rather than an empty array.
				if (Table == null) 
					return null;

				List<string> l = new List<string>();
				// Somehow when return is pressed, the function is getting called with no valid row selected in datagridview.
				// This leads to crash in getter of ColRows[]. So we are going to mask out every erroreous data.
				m_bIgnoreDataError = true;
				// One name is added per grid row that holds a column; rows without a column are
				// skipped, so the array can be shorter than the segment count.
				for (int i=0; i<dataGridView1.Rows.Count; i++)
				{
					if (dataGridView1.Rows[i].IsNewRow)
						continue;

					Column dc = GridGetDaten(i);
					if (dc != null)
						l.Add(dc.Name);
				}
				// In LastValueIsSizeValue mode the size column is appended last: rows A and B with
				// size column S give {A, B, S}.
				if (m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
					l.Add(SizeValueDataColumn);
				m_bIgnoreDataError = false;
				return l.ToArray();
			}
			set 
			{
				if (value == null) 
					return;

				OnBeforeSetDataColumnNames(value);
				 
				// Each GridSetDaten raises CellValueChanged, so the row handler is muted and a
				// single SegmentDefChanged follows the loop.
				m_bIgnoreRowValidated = true;

				// n leaves out the trailing size entry. For {A, B, S}, n is 2, rows 0 and 1 get A
				// and B, and value[2] = S becomes the size column.
				int n = value.Length;
				if (m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
					n--;
				// Only existing rows are assigned; surplus names are ignored, and rows whose name
				// is missing from the table keep their column.
				for (int i=0; i<Math.Min(dataGridView1.Rows.Count, n); i++)
				{
					if (Table.Columns.Contains(value[i]))
						GridSetDaten(i, Table.Columns[value[i]]);
				}
				// The n > 0 test also keeps an empty array (n = -1) from reading value[-1]; a
				// single-entry array leaves the size column unchanged.
				if (m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue && n > 0)
					SizeValueDataColumn = value[n];
				
				m_bIgnoreRowValidated = false;
				if (m_sizingProps != null)
					m_sizingProps.MaintainAvgVal = false;

				SegmentDefChanged();
				
				if (m_sizingProps != null)
				{
					// The sums are recalculated from the names now in the grid with MaintainAvgVal
					// off, and it is switched back on afterwards.
					m_sizingProps.RecalcSums(m_dt, DataColumnNames);
					m_sizingProps.MaintainAvgVal = true;
				}
			}
		}

		/// <summary>
		/// The name of the table's column containing the reference value for the chart's overall size. Only valid if ChartSizeDataInputMode.LastValueIsSizeValue is set.
		/// </summary>
		public string SizeValueDataColumn
		{
			set { m_sizeValueDataColumn = value; }
			get { return m_sizeValueDataColumn; }
		}

		private void BaseOneDimChartEditor_Load(object sender, EventArgs e)
		{
			// Clears the property grid's initially selected item once the control has loaded.
			PropertyGridHelper.RemoveSelectedGridItem(this.propertyGridSizing);
		}

		/// <summary>
		/// Returns the next color in the HLS color range. 
		/// </summary>
		protected Brush GetNextBrush()
		{
			// Post-increment: the brush uses the current counter and the following call gets the
			// next hue.
			return GetNextBrush(nBrush++);
		}

		/// <summary>
		/// Returns i-th color in the HLS color range equidistantly distributed. 
		/// </summary>
		protected Brush GetNextBrush(int n)
		{
			// hue = n·step mod 360, with step 70 up to n = 5 and 78 above. n = 3 gives 210 and n =
			// 6 gives 468 mod 360 = 108; the other two HLS components stay at 0.5.
			int step = n <= 5 ? 70 : 78;
            double hue = n * step % 360;
			Color clr = HLSConvert.FromHLS((float)hue, 0.5f, 0.5f);
            Brush brBack;
            brBack = new SolidBrush(clr);
            return brBack;
		}

		private void dataGridView1_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
		{
		}

		private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// We only want to catch this dataerror if user pressed the return key. Otherwise
			// this dataerror is to be ignored if m_bIgnoreDataError is true, because it is caused
			// by DataColumnNames getter where because of Return keystroke focus is snatched away
			// and datagridview is left without any current selection.
			if ((e.Context & DataGridViewDataErrorContexts.Formatting) == DataGridViewDataErrorContexts.Formatting)
			{
				e.Cancel = true;
				return;
			} 
			if ((e.Context & DataGridViewDataErrorContexts.Display) == DataGridViewDataErrorContexts.Display)
			{
				e.Cancel = true;
				return;
			}
			if (m_bIgnoreDataError)
			{
				e.Cancel = true;
				return;
			}
			// Any other error raised outside the DataColumnNames getter is rethrown by the grid.
			e.ThrowException = true;
		}

		private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing as soon as a cell becomes dirty fires CellValueChanged at once, for
			// example on a drop-down pick, so the chart updates without leaving the cell.
			this.dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

        private void dataGridView1_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
			if (m_bIgnoreRowValidated)
				return;

			// Clearing the label when the data column changes lets SegmentDefChanged refill it
			// with the new column's caption.
			if (e.ColumnIndex == ColDaten.Index && e.RowIndex >= 0)		// Could change ColBezeichnung if ColDaten changes.
				GridSetBezeichnung(e.RowIndex, null);
			SegmentDefChanged();
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// The legend is painted into the whole client area of the preview panel.
			m_pie.PaintLegend(new WFGraphics(e.Graphics), new BriveVik.Drawing.RectangleF(0, 0, panel1.Size.Width, panel1.Size.Height));
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		protected virtual void SegmentDefChanged()
		{
			// Nothing is rebuilt without a chart or while rows are filled in bulk.
			if (m_pie == null || m_bSettingNewPie == true) 
				return;

			// A fresh collection replaces the chart's parts, so their order and count always
			// follow the grid rows.
			ChartPartCollection l = new ChartPartCollection();
			for (int i=0; i<dataGridView1.Rows.Count; i++)
			{
				// A row without a brush becomes transparent; an empty label takes the caption of
				// the row's column, or null without one, and is written back into the grid.
				if (dataGridView1.Rows[i].IsNewRow)
					continue;

				Brush b = GridGetFarbe(i);
				if (b == null) b = PredefinedBrushes.Transparent;
				string sLabel = GridGetBezeichnung(i);
				if (string.IsNullOrEmpty(sLabel))
				{
					Column dc = GridGetDaten(i);
					sLabel = (dc == null) ? null : dc.Caption;
					GridSetBezeichnung(i, sLabel);
				}
				ChartPart edProps = new ChartPart(b, sLabel);
				l.Add(edProps);
			}
			m_pie.ChartParts = l;

			// Listeners learn of the new column set, then the preview, the palette buttons and the
			// sizing sums are brought up to date.
			if (DataColumnNamesChanged != null)
				DataColumnNamesChanged(this, EventArgs.Empty);

			panel1.Refresh();
			CheckEnableControls();
			
			if (m_sizingProps != null)
			{
				m_sizingProps.RecalcSums(m_dt, DataColumnNames);
				propertyGridSizing.Refresh();
			}
		}

		private void dataGridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e)
		{
			// Gives user-added rows the same 18-pixel height as rows added by code.
			dataGridView1.Rows[dataGridView1.RowCount - 1].Height = 18;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if (m_pie.ChartParts.Count == 0) return;
			
			/// Es ist beabsichtigt, dass die Klassifizierung nirgends im Dokument hinterlegt wird, sondern nur die erzeugten
			/// Segmente hinterlegt werden.
			Klassifizierung klassDef = new Klassifizierung();
			PalFileBrowserDialog dlg = new PalFileBrowserDialog();
			dlg.Filter = localizedTextPALFilefilter.Value;
			dlg.Folder = CommonPaths.PalettePath;
			DialogResult result = dlg.ShowDialog(this);
			if (result != DialogResult.OK || string.IsNullOrEmpty(dlg.SelectedFile))
				return;

			// One equidistant class per grid row spreads the loaded palette's colours over all
			// rows before they are copied back by index.
			klassDef.GenAequidistant(dataGridView1.RowCount, 0.0, 1.0);
			bool loaded = klassDef.LoadPalFile(dlg.SelectedFile);
			if (!loaded) return;
			for (int row = 0; row < klassDef.GetAnzahlKlassen(); row++)
			{
				GridSetFarbe(row, klassDef[row].farbe);
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			if (m_pie.ChartParts.Count == 0) return;

			Klassifizierung klassDef = new Klassifizierung();
			// One class per row receives that row's brush, so the saved palette has as many
			// colours as there are rows.
			klassDef.GenAequidistant(dataGridView1.RowCount, 0.0, 1.0);
			for (int i=0; i<klassDef.GetAnzahlKlassen(); i++)
			{
				Brush b = GridGetFarbe(i);
				klassDef[i].farbe = b;
			}
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = localizedTextPALFilefilter.Value;
			// Only Cancel aborts; any other result saves to the chosen file name.
			if (dlg.ShowDialog(this) == DialogResult.Cancel) return;
			klassDef.SavePalFile(dlg.FileName);
		}

		private void button3_Click(object sender, EventArgs e)
		{
			if (m_pie.ChartParts.Count == 0) return;
            using DlgFarbverlauf dlg = new DlgFarbverlauf();
            // The current segment colours seed the gradient, one representative colour per brush.
            Verlauf<Color> verlauf = new Verlauf<Color>(m_pie.ChartParts.Select(_cp => CommonBrush.GetRepresentativeColor(_cp.Brush)));
			dlg.Farbverlauf = verlauf;
			dlg.AnzahlFarben = m_pie.ChartParts.Count;
			dlg.UngueltigeStuetzpunktanzahlAusblenden();	// Lurching calculations of the dialog can become slow or even overflow.
			if (dlg.ShowDialog(this) == DialogResult.Cancel) return;

            Klassifizierung klassDef = new Klassifizierung();
            // The edited gradient is sampled at one equidistant class per part, and each colour is
            // written to the row of the same index.
            klassDef.GenAequidistant(m_pie.ChartParts.Count, 0.0, 1.0);
            klassDef.ApplyColors(dlg.Farbverlauf);
            for (int i=0; i<m_pie.ChartParts.Count; i++)
			{
				GridSetFarbe(i, klassDef[i].farbe);
			}
		}

		#region Classification Functions

		/// <summary>
		/// Inserts a new row in the table. The value of ColDaten is moved rolling through the columns where numeric records are available.
		/// If no numeric columns are available at all, all columns are used.
		/// </summary>
		private void InsertRow()
		{
			List<Column> lc = AvailableVisibleColumns.ToList();
			if(lc.Count == 0)
				lc = AvailableColumns.ToList();

			if (lc.Count == 0)
				return;

			// Picks the column after the previous row's column. With lc = [A, B, C], four rows,
			// the last on C and no selection: columnNumber is 4 % 3 = 1 and the needed last index
			// is 0, but C has index 2, so (1 + 2 − 0 + 3) % 3 = 0 selects A.
			int columnNumber = dataGridView1.Rows.Count % lc.Count;
			// A new row goes after the first selected row, or at the end when nothing is selected.
			int rowNumber = (dataGridView1.SelectedRows.Count == 0) ? dataGridView1.Rows.Count : dataGridView1.SelectedRows[0].Index + 1;
			if (rowNumber > 0)
			{
				Column lastColumn = GridGetDaten(rowNumber - 1);
				int lastColumnNumber = lc.IndexOf(lastColumn);
				int neededlastColumnNumber = (columnNumber + lc.Count - 1) % lc.Count;
				if (lastColumnNumber != neededlastColumnNumber)
				{
					columnNumber = (columnNumber + lastColumnNumber - neededlastColumnNumber + lc.Count) % lc.Count;
				}
			}

			Column dc = lc[columnNumber];
			DataGridViewRow dr = new DataGridViewRow();
			dataGridView1.Rows.Insert(rowNumber, dr);
			dataGridView1.Rows[rowNumber].Height = 18;
			// Each inserted row advances the brush counter, so consecutive rows get different
			// hues.
			GridSetFarbe(rowNumber, GetNextBrush());
			GridSetDaten(rowNumber, dc);
			GridSetBezeichnung(rowNumber, (dc == null) ? null : dc.Caption);
		}
 
		private void CheckEnableControls()
		{
			// The palette load, save and gradient buttons need at least one segment.
			bool enabled = m_pie.ChartParts.Count > 0;
			button1.Enabled = enabled;
			button2.Enabled = enabled;
			button3.Enabled = enabled;
		}

		#endregion

		private void textBoxAnzahlSegmente_CommitChange(object sender, EventArgs e)
		{
			if (m_bIgnoreNumericUpDown1ValueChanged)
				return;

			((ISupportInitialize)dataGridView1).BeginInit();
			// Both grid and chart are put in init mode while rows are added or removed, and the
			// finally always ends it.
			m_pie.BeginInit();
			try
			{
				int newValue = (int)textBoxAnzahlSegmente.Value;
				// Surplus rows are removed from the end.
				while (dataGridView1.Rows.Count > newValue)
					dataGridView1.Rows.RemoveAt(dataGridView1.Rows.Count - 1);
				while (dataGridView1.Rows.Count < newValue)
				{
					int rowCountBefore = dataGridView1.Rows.Count;
					InsertRow();
					// InsertRow adds nothing when the table has no columns; the break ends the
					// loop in that case instead of spinning forever.
					if (dataGridView1.Rows.Count == rowCountBefore)
						break;
				}
			}
			finally
			{
				((ISupportInitialize)dataGridView1).EndInit();
				m_pie.EndInit();
			}
			panel1.Refresh();
		}

		public void EnsureValidSettings()
		{
			// Without a chart, or with segments already present, nothing happens; otherwise one
			// segment is added exactly as by the Add button.
			if (m_pie == null || m_pie.ChartParts.Count > 0)
				return;
			btnAdd_Click(this, EventArgs.Empty);
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			InsertRow();
			m_bIgnoreNumericUpDown1ValueChanged = true;
			// The counter's maximum grows with the rows, so the value assigned next always fits.
			textBoxAnzahlSegmente.Maximum = Math.Max(textBoxAnzahlSegmente.Maximum, dataGridView1.Rows.Count);
			textBoxAnzahlSegmente.Value = dataGridView1.Rows.Count;
			m_bIgnoreNumericUpDown1ValueChanged = false;
			panel1.Refresh();
		}

		private void btnDel_Click(object sender, EventArgs e)
		{
			if (dataGridView1.SelectedRows.Count > 0)
			{
				// The first selected row is removed repeatedly because SelectedRows shrinks after
				// each removal; dataGridView1_RowsRemoved also runs for every removal.
				while (dataGridView1.SelectedRows.Count > 0)
					dataGridView1.Rows.RemoveAt(dataGridView1.SelectedRows[0].Index);
				m_bIgnoreNumericUpDown1ValueChanged = true;
				textBoxAnzahlSegmente.Value = dataGridView1.Rows.Count;
				m_bIgnoreNumericUpDown1ValueChanged = false;
				panel1.Refresh();
			}
		}

		private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// Keeps the counter equal to the row count and rebuilds the chart parts; during
			// Dispose the rebuild is blocked by m_bSettingNewPie.
			m_bIgnoreNumericUpDown1ValueChanged = true;
			textBoxAnzahlSegmente.Value = dataGridView1.Rows.Count;
			m_bIgnoreNumericUpDown1ValueChanged = false;
			panel1.Refresh();
			SegmentDefChanged();
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			// Delete is enabled only while whole rows are selected.
			btnDel.Enabled = dataGridView1.SelectedRows.Count > 0;
		}

		private void btnAddAll_Click(object sender, EventArgs e)
		{
			// New rows are appended after the existing ones, one per numeric non-hidden column,
			// including columns that are not visible.
			int n = dataGridView1.Rows.Count;
			((ISupportInitialize)dataGridView1).BeginInit();
			m_pie.BeginInit();
			// The flag blocks a rebuild per cell write; it is cleared in the finally, and one
			// SegmentDefChanged follows.
			m_bSettingNewPie = true;
			try
			{
				foreach( Column dc in AvailableColumns )
				{
					if (dc == null) continue;

					DataGridViewRow row = new DataGridViewRow();
					dataGridView1.Rows.Insert(n, row);
					row = dataGridView1.Rows[n];
					row.Height = 18;
					GridSetFarbe(n, GetNextBrush());
					GridSetDaten(n, dc);
					GridSetBezeichnung(n, dc.Caption);
					n++;
				}
			}
			finally
			{
				m_bSettingNewPie = false;
				((ISupportInitialize)dataGridView1).EndInit();
				m_pie.EndInit();
			}
			SegmentDefChanged();
			m_bIgnoreNumericUpDown1ValueChanged = true;
			textBoxAnzahlSegmente.Maximum = Math.Max(textBoxAnzahlSegmente.Maximum, dataGridView1.Rows.Count);
			textBoxAnzahlSegmente.Value = dataGridView1.Rows.Count;
			m_bIgnoreNumericUpDown1ValueChanged = false;
			panel1.Refresh();
		}

		#region IPropertyPageValidator Members

		/// <summary>
		/// Unzulaessig, um einzigen Eigenschaftenseite des Eigenschaftendialogs zu verlassen, da keine Segmente definiert worden sind.
		/// </summary>
		bool IPropertyPageValidator.Validate()
		{
			// Mirrors the Validating handler: the page cannot be left while the chart has no
			// segments.
			if (OneDimChart == null || OneDimChart.ChartParts.Count == 0)
				return false;
			else
				return true;
		}
		#endregion

		/// <summary>
		/// Cell values are read with as, so an empty cell or a value of another type gives null,
		/// which callers treat as having no label, brush or column.
		/// </summary>
		private string GridGetBezeichnung(int row)
		{
			return dataGridView1.Rows[row].Cells[ColBezeichnung.Index].Value as string;
		}
		private void GridSetBezeichnung(int row, string bezeichnung)
		{
			dataGridView1.Rows[row].Cells[ColBezeichnung.Index].Value = bezeichnung;
		}

		private Brush GridGetFarbe(int row)
		{
			return dataGridView1.Rows[row].Cells[ColFarbe.Index].Value as Brush;
		}
		private void GridSetFarbe(int row, Brush b)
		{
			dataGridView1.Rows[row].Cells[ColFarbe.Index].Value = b;
		}

		private Column GridGetDaten(int row)
		{
			return dataGridView1.Rows[row].Cells[ColDaten.Index].Value as Column;
		}
		private void GridSetDaten(int row, Column dc)
		{
			dataGridView1.Rows[row].Cells[ColDaten.Index].Value = dc;
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private BriveVik.Common.Controls.DataGridView.BrushColumn ColFarbe;
		private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColDaten;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColBezeichnung;
		private System.Windows.Forms.PropertyGrid propertyGridSizing;
		/// <summary>
		/// The designer sets a maximum of 20, which is raised whenever the grid holds more rows.
		/// </summary>
		private BriveVik.Common.Controls.Textfields.NumericUpDownCommit textBoxAnzahlSegmente;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.ToolTip toolTip1;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
		private System.Windows.Forms.Label label2;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmt_0_einfuegen;
		/// <summary>
		/// Holds one row per chart segment in the brush, data column and label columns.
		/// </summary>
		private BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView dataGridView1;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrKeineNumSpalten;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPALFilefilter;
		private System.Windows.Forms.Button btnAddAll;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmtAlle_0_einfuegen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmt_0_loeschen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrFmtAnzahlIst0;
		private System.Windows.Forms.Panel panelLinkeSeite;
		private System.Windows.Forms.Panel panelRechteSeite;
		private System.Windows.Forms.SplitContainer splitContainer1;

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseOneDimChartEditor));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.propertyGridSizing = new System.Windows.Forms.PropertyGrid();
			this.dataGridView1 = new BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView();
			this.ColFarbe = new BriveVik.Common.Controls.DataGridView.BrushColumn();
			this.ColDaten = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
			this.ColBezeichnung = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.textBoxAnzahlSegmente = new BriveVik.Common.Controls.Textfields.NumericUpDownCommit();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label2 = new System.Windows.Forms.Label();
			this.btnAddAll = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.localizedTextFmt_0_einfuegen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextErrKeineNumSpalten = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextPALFilefilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextFmtAlle_0_einfuegen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextFmt_0_loeschen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextErrFmtAnzahlIst0 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.panelLinkeSeite = new System.Windows.Forms.Panel();
			this.panelRechteSeite = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxAnzahlSegmente)).BeginInit();
			this.panelLinkeSeite.SuspendLayout();
			this.panelRechteSeite.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// colorDialog1
			// 
			this.colorDialog1.FullOpen = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button3);
			this.groupBox1.Controls.Add(this.button2);
			this.groupBox1.Controls.Add(this.button1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			this.button3.TabStop = false;
			this.toolTip1.SetToolTip(this.button3, resources.GetString("button3.ToolTip"));
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.TabStop = false;
			this.toolTip1.SetToolTip(this.button2, resources.GetString("button2.ToolTip"));
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.TabStop = false;
			this.toolTip1.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// propertyGridSizing
			// 
			resources.ApplyResources(this.propertyGridSizing, "propertyGridSizing");
			this.propertyGridSizing.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.propertyGridSizing.Name = "propertyGridSizing";
			this.propertyGridSizing.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGridSizing.ToolbarVisible = false;
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			resources.ApplyResources(this.dataGridView1, "dataGridView1");
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColFarbe,
            this.ColDaten,
            this.ColBezeichnung});
			this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView1.MultiSelectEditCell = null;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowValidated);
			this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
			this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
			this.dataGridView1.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_DefaultValuesNeeded);
			this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
			this.dataGridView1.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_RowValidated);
			this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
			this.dataGridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserAddedRow);
			// 
			// ColFarbe
			// 
			this.ColFarbe.FillWeight = 35F;
			resources.ApplyResources(this.ColFarbe, "ColFarbe");
			this.ColFarbe.Name = "ColFarbe";
			// 
			// ColDaten
			// 
			this.ColDaten.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.ColDaten, "ColDaten");
			this.ColDaten.Name = "ColDaten";
			this.ColDaten.DataSourceRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DataSourceRequestedHandler(this.ColDaten_DataSourceRequested);
			this.ColDaten.UITypeDescriptorRequested += new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.UITypeDescriptorRequestedHandler(this.ColDaten_UITypeDescriptorRequested);
			// 
			// ColBezeichnung
			// 
			resources.ApplyResources(this.ColBezeichnung, "ColBezeichnung");
			this.ColBezeichnung.Name = "ColBezeichnung";
			// 
			// textBoxAnzahlSegmente
			// 
			resources.ApplyResources(this.textBoxAnzahlSegmente, "textBoxAnzahlSegmente");
			this.textBoxAnzahlSegmente.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.textBoxAnzahlSegmente.Name = "textBoxAnzahlSegmente";
			this.textBoxAnzahlSegmente.CommitChange += new BriveVik.Common.Controls.Textfields.NumericUpDownCommitChangeEventHandler(this.textBoxAnzahlSegmente_CommitChange);
			// 
			// btnDel
			// 
			resources.ApplyResources(this.btnDel, "btnDel");
			this.btnDel.Image = Charts.Delete;
			this.btnDel.Name = "btnDel";
			this.btnDel.TabStop = false;
			this.toolTip1.SetToolTip(this.btnDel, resources.GetString("btnDel.ToolTip"));
			this.btnDel.UseVisualStyleBackColor = true;
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnAdd
			// 
			resources.ApplyResources(this.btnAdd, "btnAdd");
			this.btnAdd.Image = Charts.AddRecord;
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabStop = false;
			this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// horizontalRule1
			// 
			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.Name = "horizontalRule1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnAddAll
			// 
			resources.ApplyResources(this.btnAddAll, "btnAddAll");
			this.btnAddAll.Image = Charts.AddAllRecords;
			this.btnAddAll.Name = "btnAddAll";
			this.btnAddAll.TabStop = false;
			this.toolTip1.SetToolTip(this.btnAddAll, resources.GetString("btnAddAll.ToolTip"));
			this.btnAddAll.UseVisualStyleBackColor = true;
			this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
			// 
			// localizedText entries
			// 
			resources.ApplyResources(this.localizedTextFmt_0_einfuegen, "localizedTextFmt_0_einfuegen");
			resources.ApplyResources(this.localizedTextErrKeineNumSpalten, "localizedTextErrKeineNumSpalten");
			resources.ApplyResources(this.localizedTextPALFilefilter, "localizedTextPALFilefilter");
			resources.ApplyResources(this.localizedTextFmtAlle_0_einfuegen, "localizedTextFmtAlle_0_einfuegen");
			resources.ApplyResources(this.localizedTextFmt_0_loeschen, "localizedTextFmt_0_loeschen");
			resources.ApplyResources(this.localizedTextErrFmtAnzahlIst0, "localizedTextErrFmtAnzahlIst0");
			// 
			// panelLinkeSeite
			// 
			this.panelLinkeSeite.Controls.Add(this.label3);
			this.panelLinkeSeite.Controls.Add(this.btnAddAll);
			this.panelLinkeSeite.Controls.Add(this.panel1);
			this.panelLinkeSeite.Controls.Add(this.dataGridView1);
			this.panelLinkeSeite.Controls.Add(this.textBoxAnzahlSegmente);
			this.panelLinkeSeite.Controls.Add(this.groupBox1);
			this.panelLinkeSeite.Controls.Add(this.label1);
			this.panelLinkeSeite.Controls.Add(this.horizontalRule1);
			this.panelLinkeSeite.Controls.Add(this.btnAdd);
			this.panelLinkeSeite.Controls.Add(this.btnDel);
			resources.ApplyResources(this.panelLinkeSeite, "panelLinkeSeite");
			this.panelLinkeSeite.Name = "panelLinkeSeite";
			// 
			// panelRechteSeite
			// 
			this.panelRechteSeite.Controls.Add(this.label2);
			this.panelRechteSeite.Controls.Add(this.propertyGridSizing);
			resources.ApplyResources(this.panelRechteSeite, "panelRechteSeite");
			this.panelRechteSeite.Name = "panelRechteSeite";
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.panelLinkeSeite);
			this.splitContainer1.Panel2.Controls.Add(this.panelRechteSeite);
			// 
			// BaseOneDimChartEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.MinimumSize = new System.Drawing.Size(500, 256);
			this.Name = "BaseOneDimChartEditor";
			this.Load += new System.EventHandler(this.BaseOneDimChartEditor_Load);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.BaseOneDimChartEditor_Validating);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxAnzahlSegmente)).EndInit();
			this.panelLinkeSeite.ResumeLayout(false);
			this.panelLinkeSeite.PerformLayout();
			this.panelRechteSeite.ResumeLayout(false);
			this.panelRechteSeite.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
