/*
 * Second wizard page: lists the tables or views of the database chosen on the first page and
 * previews the selected one in a grid. The combo's index picks the kind of object (0 tables, 1
 * views), FillList fills the list for it, and ValidatePage copies the selected name into
 * Provider.TableName before showing the preview. The list and the combo are reset only when the
 * database has changed since the last activation.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	public partial class SQLServerDataProviderPage2 : PageChooseTable
	{
		/// <summary>
		/// Database name seen at the last activation; a different name resets the list and the
		/// combo.
		/// </summary>
		string oldDatabaseName;
		/// <summary>
		/// Combo index whose list is loaded; -1 forces the next FillList to reload.
		/// </summary>
		private int oldComboIndex = -1;

		public SQLServerDataProviderPage2()
		{
			InitializeComponent();
			CaptionXamlImageDefinition = Properties.Resources.SQLDB;
			this.chkUseSpaltenbeschriftungen.Visible = false;
			this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		}

		public override void Activate()
		{
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;

			// Setting SelectedIndex to 0 can trigger a reload through the base class, which works
			// because oldComboIndex was just reset to -1.
			if (provider.DatabaseName != oldDatabaseName)
			{
				this.lstItems.Items.Clear();
				oldComboIndex = -1;
				comboTyp.SelectedIndex = 0;
				oldDatabaseName= provider.DatabaseName;
			}
			else
				ValidatePage(false);

			base.Activate();
		}

		protected override void FillCombo()
		{
			if (this.comboTyp.SelectedIndex < 0 && this.comboTyp.Items.Count > 0)
				this.comboTyp.SelectedIndex = 0;
			base.FillCombo();
		}

		protected override void FillList(int comboIndex)
		{
			// Skips reloading when the same kind of object is already listed.
			if (comboIndex == oldComboIndex)
				return;

			oldComboIndex = comboIndex;

			this.lstItems.Items.Clear();
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			using (new WaitCursor())
			{
				if (comboIndex == 0)
				{
					foreach (string tablename in provider.TableNames)
					{
						this.lstItems.Items.Add(tablename);
					}
				}
				if (comboIndex == 1)
				{
					foreach (string viewname in provider.ViewNames)
					{
						this.lstItems.Items.Add(viewname);
					}
				}

				if (this.lstItems.Items.Count > 0)
					this.lstItems.SelectedIndex = 0;
			}

			base.FillList(comboIndex);
		}

		public override bool ValidatePage(bool MessageAllowed)
		{
			// TableName becomes null when no list item is selected, which makes ShowPreview fail
			// and disables Next and Finish.
			Provider.TableName = (string)lstItems.SelectedItem;
			if (!ShowPreview(comboTyp.SelectedIndex, lstItems.SelectedIndex))
			{
				this.CanNext = false;
				this.CanFinish = false;
				return false;
			}
			return base.ValidatePage(MessageAllowed);
		}

		protected override bool ShowPreview(int comboIndex, int listIndex)
		{
			if (Provider.TableName == null || Provider.TableName=="")
				return false;
			using (new WaitCursor())
			{
				this.gridPreview.DataSource = null;
				this.gridPreview.Columns.Clear();
				this.gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
				try
				{
					this.gridPreview.DataSource = Provider.Preview;
					try
					{
						// Resize errors are ignored so the preview still shows; columns wider than
						// 300 are cut back, for example 450 becomes 300.
						this.gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
						foreach (DataGridViewColumn col in this.gridPreview.Columns)
						{
							if (col.Width > 300)
								col.Width = 300;
						}
					}
					catch
					{
					}
				}
				catch (Exception ex)
				{
					// A preview that cannot be loaded clears the grid, reports the error, and
					// returns false so the page stays invalid.
					this.gridPreview.DataSource = null;
					TraceHelper.DisplayError(this.ToIWindow(), ex);
					return false;
				}
			}
			return base.ShowPreview(comboIndex, listIndex);
		}
	}
}
