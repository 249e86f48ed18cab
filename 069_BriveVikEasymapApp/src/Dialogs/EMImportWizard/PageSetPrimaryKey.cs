using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Dialogs.EMImportWizard
{
	/// <summary>
	/// Import wizard page that sets the primary key of the table to be imported: the columns of the
	/// wizard's target schema are listed, the checked ones form the key (none: no key). The key
	/// is written to the target schema when the page is left with Next or Finish.
	/// </summary>
	public class PageSetPrimaryKey : WizardPage
	{
		private readonly CheckedListBox m_ColumnList;
		private readonly Label m_Hint;

		public PageSetPrimaryKey()
		{
			Caption = "Primärschlüssel";
			Description = "Wählen Sie die Spalten, deren Werte jede Zeile der Tabelle eindeutig kennzeichnen.";

			m_Hint = new Label
			{
				Dock = DockStyle.Top,
				AutoSize = false,
				Height = 20,
				Text = "Schlüsselspalten:"
			};
			m_ColumnList = new CheckedListBox
			{
				Dock = DockStyle.Fill,
				CheckOnClick = true,
				IntegralHeight = false
			};
			Controls.Add(m_ColumnList);
			Controls.Add(m_Hint);
		}

		private DataTable TargetSchema => (ParentWizard as BriveVik.Data.ImportWizard)?.TargetSchema;

		/// <summary>
		/// The columns checked as key columns.
		/// </summary>
		public IEnumerable<string> KeyColumnNames
		{
			get
			{
				foreach (object item in m_ColumnList.CheckedItems)
				{
					yield return (string)item;
				}
			}
		}

		protected override void OnPageActivating()
		{
			m_ColumnList.Items.Clear();
			DataTable schema = TargetSchema;
			if (schema != null)
			{
				var keyColumns = new HashSet<DataColumn>(schema.PrimaryKey ?? new DataColumn[0]);
				foreach (DataColumn column in schema.Columns)
				{
					m_ColumnList.Items.Add(column.ColumnName, keyColumns.Contains(column));
				}
			}
			base.OnPageActivating();
		}

		protected override bool OnPageApply(ApplyReasons r)
		{
			DataTable schema = TargetSchema;
			if (schema == null)
			{
				return true;
			}
			var key = new List<DataColumn>();
			foreach (string name in KeyColumnNames)
			{
				DataColumn column = schema.Columns[name];
				if (column != null)
				{
					key.Add(column);
				}
			}
			try
			{
				schema.PrimaryKey = key.ToArray();
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, true);
				return false;
			}
			return base.OnPageApply(r);
		}
	}
}
