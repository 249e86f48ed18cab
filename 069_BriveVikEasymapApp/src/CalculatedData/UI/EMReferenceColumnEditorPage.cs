/*
 * A wizard page for a reference column: the user picks a source key column, a foreign table, that
 * table's key and value columns, an aggregation mode, a match type and a caption. The name and
 * mode setters only record saved values. PageActivating fills the pickers and restores those saved
 * values by name. Choosing a table rebuilds the foreign column lists. Choosing a value column
 * rebuilds the aggregation modes for its type. Each change re-runs ValidatePage to enable Next and
 * Finish, and Finish writes the caption back to Column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UIDescriptors;

namespace BriveVik.Easymap.App.CalculatedData.UI
{
	[LTHelp("Nachschlagespalte")]
	public partial class EMReferenceColumnEditorPage
		: BriveVik.Common.Controls.Wizard.WizardPage
	{
		public EMReferenceColumnEditorPage()
		{
			InitializeComponent();
			// Each match type is stored as a key/value pair. The designer binds ValueMember to Key
			// and DisplayMember to Value, so SelectedValue is the enum and the shown text is the
			// converter's string.
			Dictionary<ReferenceMatchType, String> matchtypes = new Dictionary<ReferenceMatchType, String>();
			var convMatchTypes = new ReferenceMatchTypeConverter();
			matchtypes.Add(ReferenceMatchType.Restricting, convMatchTypes.ConvertToString(ReferenceMatchType.Restricting));
			matchtypes.Add(ReferenceMatchType.Expanding, convMatchTypes.ConvertToString(ReferenceMatchType.Expanding));
			cmbMatchType.DataSource = matchtypes.ToArray();

			// All four column and table pickers share this one descriptor instance.
			cmbForeignKeyColumn.Descriptor = TableUIDescriptor.Default;
			cmbForeignTable.Descriptor = cmbForeignKeyColumn.Descriptor;
			cmbForeignValueColumn.Descriptor = cmbForeignKeyColumn.Descriptor;
			cmbSourceKeyColumn.Descriptor = cmbForeignKeyColumn.Descriptor;
			ShowEditCaption = true;
		}

		public IDataSource DataSource
		{
			get
			{
				// An explicitly assigned data source takes precedence; otherwise the edited
				// column's own data source is used.
				if (_DataSource != null)
				{
					return _DataSource;
				}
				else if (Column != null)
				{
					return Column.DataSource;
				}
				else
				{
					return null;
				}
			}
			set
			{
				_DataSource = value;
			}
		}
		private IDataSource _DataSource;

		public EMReferenceColumn Column { get; set; }

		/// <summary>
		/// The selected source key column.
		/// </summary>
		public String SelectedSourceKeyColumnName
		{
			// The getter reads the live selection and throws when nothing is selected. The setter
			// only records a name that PageActivating applies later.
			get { return ((Column)cmbSourceKeyColumn.SelectedItem).Name; }
			set { m_SavedSelectedSourceKeyColumnName = value; }
		}
		private String m_SavedSelectedSourceKeyColumnName;

		/// <summary>
		/// The selected foreign table.
		/// </summary>
		public String SelectedForeignTableName
		{
			get { return ((ILTComponent)cmbForeignTable.SelectedItem).Name; }
			set { m_SavedSelectedForeignTableName = value; }
		}
		private String m_SavedSelectedForeignTableName;

		public BriveVik.Common.ComponentModel.ILTComponent SelectedForeignTable
		{
			get
			{
				return (ILTComponent)cmbForeignTable.SelectedItem;
			}
		}

		public String SelectedForeignTableCaption
		{
			get
			{
				return ((ILTComponent)cmbForeignTable.SelectedItem).Caption;
			}
		}

		/// <summary>
		/// The selected foreign key column.
		/// </summary>
		public String SelectedForeignKeyColumnName
		{
			get { return ((System.ComponentModel.PropertyDescriptor)cmbForeignKeyColumn.SelectedItem).Name; }
			set { m_SavedSelectedForeignKeyColumnName = value; }
		}
		private String m_SavedSelectedForeignKeyColumnName;

		/// <summary>
		/// The selected foreign value column.
		/// </summary>
		public String SelectedForeignValueColumnName
		{
			get { return ((System.ComponentModel.PropertyDescriptor)cmbForeignValueColumn.SelectedItem).Name; }
			set { m_SavedSelectedForeignValueColumnName = value; }
		}
		private String m_SavedSelectedForeignValueColumnName;

		public String SelectedForeignValueColumnCaption
		{
			get
			{
				return ((System.ComponentModel.PropertyDescriptor)cmbForeignValueColumn.SelectedItem).DisplayName;
			}
		}

		/// <summary>
		/// The selected aggregation mode.
		/// </summary>
		public AggregationMode SelectedAggregationMode
		{
			get
			{
				if (cmbAggregation.SelectedItem != null)
				{
					return ((IAggregationMode)cmbAggregation.SelectedItem).AggregationMode;

				}
				// The fallback applies when no mode is selected, for example before any value
				// column has been chosen.
				return AggregationMode.None;
			}
			set { m_SavedAggregationMode = value; }
		}
		private AggregationMode m_SavedAggregationMode;

		public ReferenceMatchType SelectedMatchType
		{
			get
			{
				return (ReferenceMatchType)cmbMatchType.SelectedValue;
			}
			set
			{
				cmbMatchType.SelectedValue = value;
			}
		}

		public bool ShowEditCaption { get; set; }

		private void FillForeignColumns()
		{
			// Both lists are emptied first, so columns of a previously selected table never
			// linger. With no table selected they stay empty.
			cmbForeignValueColumn.DataSource = null;
			cmbForeignKeyColumn.DataSource = null;
			if (cmbForeignTable.SelectedItem == null)
			{
				return;
			}
			var foreignComp = (ILTComponent)cmbForeignTable.SelectedItem;
			IBindingList foreignList = null;
			// The table may be a binding list itself or an IListSource whose GetList result is
			// cast to IBindingList.
			if (foreignComp is IBindingList)
			{
				foreignList = (IBindingList)foreignComp;
			}
			else if (foreignComp is IListSource)
			{
				foreignList = (IBindingList)((IListSource)foreignComp).GetList();
			}
			cmbForeignKeyColumn.DataSource = TypedListHelper.Columns(foreignList);
			cmbForeignValueColumn.DataSource = TypedListHelper.Columns(foreignList);
		}

		private void cmbForeignTable_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The old key and value choices belong to the previous table, so they are dropped
			// before the lists are rebuilt.
			cmbForeignKeyColumn.SelectedItem = null;
			cmbForeignValueColumn.SelectedItem = null;
			FillForeignColumns();
			ValidatePage();
		}

		public EMDocument Document { get; set; }

		public String EditCaption
		{
			get { return txtCaption.Text; }
			set { txtCaption.Text = value; }
		}

		private void EMReferenceColumnEditorPage_PageActivating(Object sender, EventArgs e)
		{
			// Resetting to null makes the picker rebind even when the same column collection is
			// assigned again on a later activation.
			cmbSourceKeyColumn.DataSource = null;
			cmbSourceKeyColumn.DataSource = DataSource.Columns.ColumnsNotHidden;

			if (Document == null)
			{
				// The document is derived from the data source only if none was supplied.
				Document = DataSource.EMDocument();
			}
			// The current data source is excluded, so the user can only pick a different table as
			// the foreign side.
			cmbForeignTable.DataSource = Document.ViewManager.DataSourcesSorted.ExcludeSelf(Document, DataSource);
			if (!String.IsNullOrEmpty(m_SavedSelectedSourceKeyColumnName))
			{
				cmbSourceKeyColumn.SelectedItem = ((IEnumerable<Column>)cmbSourceKeyColumn.DataSource).Where(c => c.Name == m_SavedSelectedSourceKeyColumnName).FirstOrDefault();
			}
			// The table is restored before the key and value columns because their lists exist
			// only after FillForeignColumns has run for a selected table. The DataSource checks
			// below skip the restore otherwise. A saved name that no longer matches yields null
			// through FirstOrDefault and clears that picker.
			if (!String.IsNullOrEmpty(m_SavedSelectedForeignTableName))
			{
				cmbForeignTable.SelectedItem = ((IEnumerable<ILTComponent>)cmbForeignTable.DataSource).Where(c => c.Name == m_SavedSelectedForeignTableName).FirstOrDefault();
			}
			if (!String.IsNullOrEmpty(m_SavedSelectedForeignKeyColumnName)
				&& cmbForeignKeyColumn.DataSource != null)
			{
				cmbForeignKeyColumn.SelectedItem = ((IEnumerable<System.ComponentModel.PropertyDescriptor>)cmbForeignKeyColumn.DataSource).Where(c => c.Name == m_SavedSelectedForeignKeyColumnName).FirstOrDefault();
			}
			if (!String.IsNullOrEmpty(m_SavedSelectedForeignValueColumnName)
				&& cmbForeignValueColumn.DataSource != null)
			{
				cmbForeignValueColumn.SelectedItem = ((IEnumerable<System.ComponentModel.PropertyDescriptor>)cmbForeignValueColumn.DataSource).Where(c => c.Name == m_SavedSelectedForeignValueColumnName).FirstOrDefault();
			}
			if (Column != null)
			{
				// An existing column's caption overwrites the text box on every activation.
				txtCaption.Text = Column.Caption;
			}
			if (!ShowEditCaption)
			{
				groupBox3.Visible = false;
			}

			ValidatePage();
		}

		private void ValidatePage()
		{
			// Next and Finish both require all four pickers to have a selection. Aggregation and
			// match type are not checked.
			CanNext = CanFinish = (cmbSourceKeyColumn.SelectedItem != null
				&& cmbForeignTable.SelectedItem != null
				&& cmbForeignKeyColumn.SelectedItem != null
				&& cmbForeignValueColumn.SelectedItem != null);
		}

		private void cmbSourceKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidatePage();
		}

		private void cmbForeignKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidatePage();
		}

		private void cmbForeignValueColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidatePage();
			// Modes depend on the value column's property type, so the list is cleared and stays
			// empty when no value column is selected.
			cmbAggregation.DataSource = null;
			if (cmbForeignValueColumn.SelectedItem == null)
			{
				return;
			}

			var modes = AggregationModeProvider.GetAggregationModeObjects(((System.ComponentModel.PropertyDescriptor)cmbForeignValueColumn.SelectedItem).PropertyType);
			cmbAggregation.DisplayMember = "Description";
			// The flag stops the binding's own selection changes from overwriting
			// m_SavedAggregationMode. Example: if the saved mode is the third entry and binding
			// first selects entry 0, then without the flag entry 0's mode would be saved and the
			// loop would match entry 0 instead.
			m_AggModeChanging = true;
			try
			{
				cmbAggregation.DataSource = modes;
				foreach (IAggregationMode mode in cmbAggregation.Items)
				{
					if (mode.AggregationMode == this.m_SavedAggregationMode)
					{
						cmbAggregation.SelectedItem = mode;
					}
				}
				// If the saved mode is not offered for this type, the first entry is shown. The
				// saved mode itself is kept because the flag is still set.
				if (cmbAggregation.SelectedItem == null)
				{
					cmbAggregation.SelectedIndex = 0;
				}
			}
			finally
			{
				m_AggModeChanging = false;
			}
		}

		private Boolean m_AggModeChanging;

		private void cmbAggregation_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidatePage();
			// Only selections made outside the rebuild above update the remembered mode.
			if (!m_AggModeChanging)
			{
				if (cmbAggregation.SelectedItem != null)
				{
					this.m_SavedAggregationMode = ((IAggregationMode)cmbAggregation.SelectedItem).AggregationMode;
				}
			}
		}

		private void EMReferenceColumnEditorPage_FinishPressed(object sender, CancelEventArgs e)
		{
			// Reading this requires a selected value column, which the Finish enablement in
			// ValidatePage ensures.
			var valColCaption = SelectedForeignValueColumnCaption;
			if (Column != null)
			{
				Column.Caption = txtCaption.Text;
				if (String.IsNullOrEmpty(Column.Caption))
				{
					// An empty caption is replaced by one formatted from the foreign table caption
					// and the value column's display name.
					Column.Caption = String.Format(CalculatedData_Resources.ReferenceColumnCaption, SelectedForeignTableCaption, valColCaption);
				}
			}
		}

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			// This is cleared after base disposal so the page no longer holds the edited column.
			Column = null;
		}
	}
}
