/*
 * Lets the user edit a list of column definitions in a three-column grid, where each row holds a
 * source column, an optional caption and an aggregation mode. Set DataSource before
 * ColumnProperties: the ColumnProperties setter fills the grid through SyncToGrid. Edits are
 * committed as soon as a cell becomes dirty. CellValueChanged then repairs modes that no longer
 * fit a changed column, rebuilds the caller's list in place with SyncFromGrid and raises
 * ColumnPropertiesModified. The counter m_nCellValueChanging mutes these handlers while the code
 * fills or removes rows itself. The two cell classes at the end find the panel through the grid's
 * Tag to fill their combo boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.UIElements;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
	{
	[ToolboxItem(false)]
	public partial class ColumnDefPanel : UserControl
		{
		/// <summary>
		/// Source of the offered columns; while it is null, Columns yields null.
		/// </summary>
		DataSourceBase m_ds;
		List<BasisdatenViewFactoryProperties.SachdatenColumnProperty> m_colProps;
		/// <summary>
		/// A counter rather than a flag, so suppressing sections can nest and each decrement undoes
		/// exactly one increment; the grid handlers do nothing while it is above zero.
		/// </summary>
		int m_nCellValueChanging;

		public ColumnDefPanel()
			{
			// Any grid events raised while the designer builds the grid are ignored by the
			// handlers.
			++m_nCellValueChanging;
			InitializeComponent();
			--m_nCellValueChanging;

			ColumnSpalte.DrawStyle = BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DrawStyles.None;
			ColumnAggregat.DrawStyle = BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn.DrawStyles.None;

			ColumnSpalte.DataSourceRequested += ColumnSpalte_DataSourceRequested;
			ColumnAggregat.DataSourceRequested += ColumnAggregat_DataSourceRequested;
			ColumnAggregat.UITypeDescriptorRequested += ColumnAggregat_UITypeDescriptorRequested;

			// The custom cell classes reach this panel through their DataGridView's Tag.
			dataGridView1.Tag = this;
			}

		public DataSourceBase DataSource
			{
			get { return m_ds; }
			set { m_ds = value; }
			}

		IEnumerable<Column> Columns
			{
			get
				{
				if (DataSource != null) return DataSource.VisibleConvertibleColumns();

				return null;
				}
			}

		public List<BasisdatenViewFactoryProperties.SachdatenColumnProperty> ColumnProperties
			{
			get
				{
				return m_colProps;
				}
			set
				{
				m_colProps = value;
				// Refills the grid but does not raise ColumnPropertiesModified.
				this.SyncToGrid();
				}
			}

		public bool ShowCaptions
			{
			get { return this.ColumnCaption.Visible; }
			set { this.ColumnCaption.Visible = value; }
			}

		public event EventHandler ColumnPropertiesModified;

		/// <summary>
		/// Fills the grid from ColumnProperties, the reverse of SyncFromGrid. The counter is raised,
		/// so filling the grid does not sync back or raise ColumnPropertiesModified.
		/// </summary>
		void SyncToGrid()
			{
			++m_nCellValueChanging;
			try
				{
				dataGridView1.Rows.Clear();
				if (m_colProps == null) return;
				foreach (BasisdatenViewFactoryProperties.SachdatenColumnProperty prop in m_colProps)
					{
					int nRow = dataGridView1.Rows.Add();
					DataGridViewRow row = dataGridView1.Rows[nRow];
					// Matches the stored name against Columns, so a non-empty list needs
					// DataSource set first; an unmatched name leaves the cell null, and
					// SyncFromGrid later drops that row.
					row.Cells[ColumnSpalte.Name].Value = Columns.FirstOrDefault(_c => _c.Name == prop.BaseColumnName);
					row.Cells[ColumnCaption.Name].Value = prop.ExplicitCaption;
					// GroupByMode and AggregationMode are converted by numeric value here and back
					// in SyncFromGrid.
					row.Cells[ColumnAggregat.Name].Value = (AggregationMode)prop.GroupByMode;
					}
				}
			finally
				{
				--m_nCellValueChanging;
				}
			}

		/// <summary>
		/// Clears and refills the same list instance the caller passed in, in grid order, so the
		/// caller sees every change; rows lacking a column or a mode are skipped. Example: a row
		/// with column A, an empty caption and mode First gives BaseColumnName A and
		/// ExplicitCaption null.
		/// </summary>
		void SyncFromGrid()
			{
			m_colProps.Clear();

			foreach (DataGridViewRow row in dataGridView1.Rows)
				{
				BasisdatenViewFactoryProperties.SachdatenColumnProperty prop = new BasisdatenViewFactoryProperties.SachdatenColumnProperty();

				Column column = row.Cells[ColumnSpalte.Name].Value as Column;
				AggregationMode? mode = (AggregationMode?)row.Cells[ColumnAggregat.Name].Value;
				string displayName = row.Cells[ColumnCaption.Name].Value as string;
				if (column != null && mode != null)
					{
					prop.BaseColumnName = column.Name;
					prop.GroupByMode = (BriveVik.Data.Common.Specialized.GroupByMode)mode.Value;
					prop.ExplicitCaption = string.IsNullOrEmpty(displayName) ? null : displayName;

					m_colProps.Add(prop);
					}
				}
			}

		/// <summary>
		/// A mode the new column's data type cannot use is replaced by First, which every data type can use. The counter is
		/// not raised here, so these assignments pass through CellValueChanged like user edits.
		/// </summary>
		void CorrectInvalidAggregationModesInGrid()
			{
			foreach (DataGridViewRow row in dataGridView1.Rows)
				{
				Column column = row.Cells[ColumnSpalte.Name].Value as Column;
				AggregationMode? mode = (AggregationMode?)row.Cells[ColumnAggregat.Name].Value;

				if (column != null && mode != null)
					{
					IAggregationMode aggMode = AggregationModeProvider.GetAggregationModeObject(mode.Value);
					if (!aggMode.CanUseFor(column.DataType))
						{
						row.Cells[ColumnAggregat.Name].Value = AggregationMode.First;
						}
					}
				}
			}

		private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
			{
			// Ignores changes made under the counter.
			if (m_nCellValueChanging > 0) return;

			if (e.ColumnIndex == ColumnSpalte.Index)
				{
				// A new column may not support the current mode, so modes are fixed before the
				// sync; each fix re-enters this handler, so one edit can raise
				// ColumnPropertiesModified more than once.
				this.CorrectInvalidAggregationModesInGrid();
				}

			this.SyncFromGrid();
			if (ColumnPropertiesModified != null) ColumnPropertiesModified(this, EventArgs.Empty);
			}

		private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
			{
			}

		public void AddNew()
			{
			// Without any column there is nothing to put in the new row.
			if (Columns.Count() == 0) return;

			++m_nCellValueChanging;

			// Columns.First() takes the first entry of VisibleConvertibleColumns, not of the
			// ordered list the drop-down shows.
			int nRow = dataGridView1.Rows.Add(new object[] { Columns.First(), (string)null, AggregationMode.First });
			dataGridView1.FirstDisplayedScrollingRowIndex = nRow;
			--m_nCellValueChanging;

			dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);

			// The row was added under the counter, so the list is synced here instead;
			// ColumnPropertiesModified is not raised.
			this.SyncFromGrid();

			dataGridView1.ClearSelection();
			dataGridView1.Rows[dataGridView1.Rows.Count - 1].Selected = true;
			}

		public void RemoveSelection()
			{
			List<int> lstRowsToRestoreAfterDelete = new List<int>();

			++m_nCellValueChanging;
			// ToArray snapshots the selection because removing rows changes the collection being
			// filtered. Each index is read just before its row is removed, so it is the position
			// after earlier removals: selecting rows 1 and 3 of five records 1 and then 2.
			foreach (DataGridViewRow row in dataGridView1.Rows.Cast<DataGridViewRow>().Where(_r => _r.Selected).ToArray())
				{
				lstRowsToRestoreAfterDelete.Add(row.Index);
				dataGridView1.Rows.Remove(row);
				}
			--m_nCellValueChanging;

			// A single sync after all removals replaces the per-row RowsRemoved handling
			// suppressed above.
			this.SyncFromGrid();

			// Reselects the rows now sitting at the recorded positions that still exist; if none
			// do, the last row is selected.
			foreach (int nRow in lstRowsToRestoreAfterDelete)
				{
				if (nRow < dataGridView1.Rows.Count)
					dataGridView1.Rows[nRow].Selected = true;
				}
			if (dataGridView1.SelectedRows.Count == 0 && dataGridView1.Rows.Count > 0)
				{
				dataGridView1.Rows[dataGridView1.Rows.Count - 1].Selected = true;
				}
			}

		/// <summary>
		/// Handles removals made outside the counter, syncing and then selecting the row that moved
		/// into the removed index, or the last row when the removed row was at the end.
		/// </summary>
		private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
			{
			if (m_nCellValueChanging > 0) return;

			this.SyncFromGrid();

			if (e.RowIndex < dataGridView1.Rows.Count)
				{
				dataGridView1.Rows[e.RowIndex].Selected = true;
				}
			else
				{
				if (dataGridView1.Rows.Count > 0)
					{
					dataGridView1.Rows[dataGridView1.Rows.Count - 1].Selected = true;
					}
				}
			}

		private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
			{
			// The error is reported and swallowed so the grid keeps running.
			TraceHelper.TraceAndReportError(e.Exception, true, true);
			e.ThrowException = false;
			}

		static bool HideAggregationMode(AggregationMode am)
			{
			// Ignore and LastWins are never offered in the drop-down, though SyncToGrid still
			// shows them when they are stored.
			if (am == AggregationMode.Ignore || am == AggregationMode.LastWins) return true;
			
			return false;
			}

		static IEnumerable<AggregationMode> GetAggregationModes(Type t)
			{
			return AggregationModeProvider.GetAggregationModeObjects(t).Select(_amObj => _amObj.AggregationMode).Where(_am => !HideAggregationMode(_am));
			}

		void ColumnAggregat_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
			{
			// Cells[0] is ColumnSpalte, the first grid column; without a column the mode list
			// stays unset.
			Column c = dataGridView1.Rows[e.RowIndex].Cells[0].Value as Column;
			if (c != null)
				{
				e.DataSource = GetAggregationModes(c.DataType);
				}
			}

		void ColumnSpalte_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
			{
			// With no data source the drop-down gets a null list.
			e.DataSource = this.DataSource?.VisibleConvertibleColumns().GetOrdered();
			}

		void ColumnAggregat_UITypeDescriptorRequested(object sender, UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e)
			{
			e.Descriptor = BriveVik.Data.Aggregation.UIDescriptor.AggregationModeUIDescriptor.Default;
			}

		private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
			{
			// Committing on dirty raises CellValueChanged as soon as a combo choice is made, not
			// only when the cell loses focus.
			dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

	/// <summary>
	/// Holds a Column as both value and formatted value and passes it through unchanged; its editor
	/// lists the panel's ordered columns.
	/// </summary>
	class ColumnComboboxCell : DataGridViewTextBoxCell
		{
		public override Type EditType
			{
			get
				{
				return typeof(TypeDescriptionComboBoxFlat);
				}
			}

		public override Type FormattedValueType
			{
			get
				{
				return typeof(Column);
				}
			}

		public override Type ValueType
			{
			get
				{
				return typeof(Column);
				}
			}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
			{
			return value;
			}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
			{
			return formattedValue;
			}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			TypeDescriptionComboBoxFlat comboBox = this.DataGridView.EditingControl as TypeDescriptionComboBoxFlat;
			// Cleared first so the combo keeps no earlier list when the panel or its data source
			// is missing.
			comboBox.DataSource = null;

			ColumnDefPanel panel = this.DataGridView.Tag as ColumnDefPanel;
			if (panel != null && panel.DataSource != null)
				{
				comboBox.DataSource = panel.DataSource.VisibleConvertibleColumns().GetOrdered();
				}
			comboBox.SelectedItem = this.Value;
			}
		}

	/// <summary>
	/// Unlike the panel's own list, this cell's editor offers every mode the provider returns for
	/// the type, including Ignore and LastWins.
	/// </summary>
	class AggregationModeComboboxCell : DataGridViewTextBoxCell
		{
		public override Type EditType
			{
			get
				{
				return typeof(TypeDescriptionComboBoxFlat);
				}
			}

		public override Type FormattedValueType
			{
			get
				{
				return typeof(AggregationMode);
				}
			}

		public override Type ValueType
			{
			get
				{
				return typeof(AggregationMode);
				}
			}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
			{
			return value;
			}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
			{
			return formattedValue;
			}

		static IEnumerable<AggregationMode> GetAggregationModes(Type t)
			{
			return AggregationModeProvider.GetAggregationModeObjects(t).Select(_amObj => _amObj.AggregationMode);
			}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			object oldColValue = this.DataGridView.Rows[rowIndex].Cells[0].Value;

			TypeDescriptionComboBoxFlat comboBox = this.DataGridView.EditingControl as TypeDescriptionComboBoxFlat;
			comboBox.DataSource = null;

			ColumnDefPanel panel = this.DataGridView.Tag as ColumnDefPanel;
			if (panel != null && panel.DataSource != null)
				{
				// Looks the column up by the string form of the row's first cell; when no column
				// matches, the combo stays empty.
				Column c = panel.DataSource.Columns[oldColValue.ToString()];
				if (c != null)
					{
					comboBox.DataSource = GetAggregationModes(c.DataType);
					}
				}
			comboBox.SelectedItem = initialFormattedValue;
			}
		}
	}
