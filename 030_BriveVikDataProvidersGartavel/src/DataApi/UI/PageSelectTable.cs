/*
 * Lets the user pick either a service table or a saved query and writes that choice into the
 * shared DataApiProvider. Activate fills both lists: tables from GetTables, and saved queries
 * newest first. It preselects whatever the provider already holds, and the radio buttons enable
 * one list at a time. Validation allows Next only for a table, which still needs the query page,
 * and Finish only for a saved query. Next and Finish both run the same handler, which copies the
 * choice into the provider.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Logging;

using BriveVik.Data.Providers.Gartavel.Properties;

namespace BriveVik.Data.Providers.Gartavel.DataApi.UI
{
	/// <summary>
	/// First page of the data service wizard: the tables of the service by category, or a query
	/// saved earlier (replayed from its local file). The choice goes to the provider when the user
	/// moves on.
	/// </summary>
	public class PageSelectTable : BriveVik.Common.Controls.Wizard.WizardPage
	{
		private readonly RadioButton rbTable = new RadioButton();
		private readonly RadioButton rbSavedQuery = new RadioButton();
		private readonly ListView lvTables = new ListView();
		private readonly ListView lvSavedQueries = new ListView();
		private readonly Label lblStatus = new Label();

		public PageSelectTable()
		{
			InitializeComponent();
			Caption = Resources.DataApiTitle;
			Description = Resources.DataApiDescription;
			CaptionXamlImageDefinition = Resources.OData1;
		}

		public DataApiProvider Provider { get; set; }

		private void InitializeComponent()
		{
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 5, Padding = new Padding(8) };
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 60f));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 40f));
			layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

			rbTable.Text = Resources.DataApiTitle;
			rbTable.AutoSize = true;
			rbTable.Checked = true;
			rbTable.CheckedChanged += (s, e) => UpdateState();
			rbSavedQuery.Text = Resources.SavedQueries;
			rbSavedQuery.AutoSize = true;
			rbSavedQuery.CheckedChanged += (s, e) => UpdateState();

			InitList(lvTables, Resources.Category, Resources.Name, Resources.Bezeichnung);
			InitList(lvSavedQueries, Resources.Bezeichnung, Resources.Filter);
			lvTables.SelectedIndexChanged += (s, e) => ValidatePage(false);
			lvSavedQueries.SelectedIndexChanged += (s, e) => ValidatePage(false);

			lblStatus.AutoSize = true;

			layout.Controls.Add(rbTable, 0, 0);
			layout.Controls.Add(lvTables, 0, 1);
			layout.Controls.Add(rbSavedQuery, 0, 2);
			layout.Controls.Add(lvSavedQueries, 0, 3);
			layout.Controls.Add(lblStatus, 0, 4);
			Controls.Add(layout);

			ValidatingPage += PageSelectTable_ValidatingPage;
			NextPressed += PageSelectTable_NextPressed;
			FinishPressed += PageSelectTable_NextPressed;
		}

		/// <summary>
		/// MultiSelect is off, matching the validation that requires exactly one selected item.
		/// </summary>
		private static void InitList(ListView list, params string[] columns)
		{
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.FullRowSelect = true;
			list.HideSelection = false;
			list.MultiSelect = false;
			foreach (var column in columns)
				list.Columns.Add(column, 150);
		}

		private void UpdateState()
		{
			lvTables.Enabled = rbTable.Checked;
			lvSavedQueries.Enabled = rbSavedQuery.Checked;
			ValidatePage(false);
		}

		/// <summary>
		/// UpdateState runs only after FillLists finishes, so list enabling and validation see the
		/// radio choice that FillLists may have switched.
		/// </summary>
		public override async void Activate()
		{
			base.Activate();
			await FillLists();
			UpdateState();
		}

		/// <summary>
		/// Lists the service's tables (a failure is shown on the page) and the saved queries; the
		/// provider's current table or saved query is selected.
		/// </summary>
		private async Task FillLists()
		{
			if (Provider == null)
				return;
			lvTables.Items.Clear();
			lvSavedQueries.Items.Clear();
			lblStatus.Text = Resources.Waiting;
			try
			{
				DataTable tables = await Provider.GetTables();
				foreach (DataRow row in tables.Rows)
				{
					// Tag keeps the whole row so the Next handler can read its url column, which
					// the list does not show.
					var item = new ListViewItem(new[] { Convert.ToString(row["category"]), Convert.ToString(row["name"]), Convert.ToString(row["description"]) });
					item.Tag = row;
					lvTables.Items.Add(item);
					// Reselects the provider's current table by matching both category and name.
					if (Convert.ToString(row["category"]) == Provider.Category && Convert.ToString(row["name"]) == Provider.TableName)
						item.Selected = true;
				}
				lblStatus.Text = String.Empty;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex);
				// A failed table request leaves the table list empty, but the saved queries below
				// still load.
				lblStatus.Text = ex.Message + Environment.NewLine + Resources.ErrorTips;
			}

			foreach (var query in Provider.ListSavedQueries().OrderByDescending(_q => _q.Timestamp))
			{
				var item = new ListViewItem(new[] { query.Description, query.ExtraDescription });
				item.Tag = query;
				lvSavedQueries.Items.Add(item);
				if (query.Filename == Provider.SavedQuery)
					item.Selected = true;
			}
			// A stored saved query switches to that option; its CheckedChanged handler then calls
			// UpdateState.
			if (!String.IsNullOrEmpty(Provider.SavedQuery))
				rbSavedQuery.Checked = true;
		}

		private void PageSelectTable_ValidatingPage(object sender, CancelEventArgs e)
		{
			if (rbTable.Checked)
			{
				// A table still needs its query page; a saved query is complete.
				CanNext = lvTables.SelectedItems.Count == 1;
				CanFinish = false;
			}
			else
			{
				CanNext = false;
				CanFinish = lvSavedQueries.SelectedItems.Count == 1;
			}
		}

		private void PageSelectTable_NextPressed(object sender, CancelEventArgs e)
		{
			if (e.Cancel || Provider == null)
				return;
			if (rbTable.Checked && lvTables.SelectedItems.Count == 1)
			{
				var row = (DataRow)lvTables.SelectedItems[0].Tag;
				// Choosing a table clears SavedQuery so the provider stops using the saved file;
				// the hidden url column becomes Url.
				Provider.SavedQuery = null;
				Provider.Category = Convert.ToString(row["category"]);
				Provider.TableName = Convert.ToString(row["name"]);
				Provider.Url = Convert.ToString(row["url"]);
			}
			else if (rbSavedQuery.Checked && lvSavedQueries.SelectedItems.Count == 1)
			{
				var query = (SavedQuery)lvSavedQueries.SelectedItems[0].Tag;
				Provider.Category = query.Category;
				Provider.TableName = query.TableName;
				Provider.Filter = query.Filter;
				// The saved query brings its own filter and row limit, which is why Finish needs
				// no query page.
				Provider.MaxRows = query.MaxRows;
				Provider.SavedQuery = query.Filename;
			}
		}
	}
}
