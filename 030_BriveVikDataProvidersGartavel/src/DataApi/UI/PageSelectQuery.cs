using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;

using BriveVik.Data.Providers.Gartavel.Properties;

namespace BriveVik.Data.Providers.Gartavel.DataApi.UI
{
	/// <summary>
	/// Second page of the data service wizard: the columns, the filter and the maximum number of
	/// rows of the chosen table. "Test" asks the service for a preview and shows how many rows the
	/// query returns and the credits they cost.
	/// </summary>
	public class PageSelectQuery : BriveVik.Common.Controls.Wizard.WizardPage
	{
		private readonly CheckedListBox lstColumns = new CheckedListBox();
		private readonly TextBox txtFilter = new TextBox();
		private readonly NumericUpDown numMaxRows = new NumericUpDown();
		private readonly Button btnTest = new Button();
		private readonly Label lblRows = new Label();
		private readonly Label lblCredits = new Label();

		public PageSelectQuery()
		{
			InitializeComponent();
			Caption = Resources.DataApiTitle;
			Description = Resources.DataApiDescription;
			CaptionXamlImageDefinition = Resources.OData1;
		}

		public DataApiProvider Provider { get; set; }

		private void InitializeComponent()
		{
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6, Padding = new Padding(8) };
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			for (int i = 1; i < 6; i++)
				layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

			lstColumns.Dock = DockStyle.Fill;
			lstColumns.CheckOnClick = true;
			txtFilter.Dock = DockStyle.Fill;
			numMaxRows.Minimum = 0;
			numMaxRows.Maximum = int.MaxValue;
			btnTest.Text = Resources.Nochmal;
			btnTest.AutoSize = true;
			btnTest.Click += btnTest_Click;
			lblRows.AutoSize = true;
			lblCredits.AutoSize = true;

			layout.Controls.Add(new Label { Text = Resources.Columns, AutoSize = true }, 0, 0);
			layout.Controls.Add(lstColumns, 1, 0);
			layout.Controls.Add(new Label { Text = Resources.Filter, AutoSize = true }, 0, 1);
			layout.Controls.Add(txtFilter, 1, 1);
			layout.Controls.Add(new Label { Text = Resources.Rows, AutoSize = true }, 0, 2);
			layout.Controls.Add(numMaxRows, 1, 2);
			layout.Controls.Add(btnTest, 1, 3);
			layout.Controls.Add(lblRows, 1, 4);
			layout.Controls.Add(lblCredits, 1, 5);
			Controls.Add(layout);

			ValidatingPage += (s, e) => { CanNext = false; CanFinish = Provider != null; };
			NextPressed += PageSelectQuery_FinishPressed;
			FinishPressed += PageSelectQuery_FinishPressed;
		}

		/// <summary>
		/// Lists the columns of the chosen table (without the current column choice, so all show)
		/// and checks the chosen ones; no choice means all columns.
		/// </summary>
		public override void Activate()
		{
			base.Activate();
			lstColumns.Items.Clear();
			lblRows.Text = String.Empty;
			lblCredits.Text = String.Empty;
			if (Provider != null)
			{
				txtFilter.Text = Provider.Filter ?? String.Empty;
				numMaxRows.Value = Math.Max(0, Provider.MaxRows);
				var selected = Provider.SelectedColumns ?? new string[0];
				try
				{
					if (selected.Length != 0)
						Provider.SelectedColumns = new string[0];
					foreach (DataColumn column in Provider.Schema.Columns)
						lstColumns.Items.Add(column.ColumnName, selected.Length == 0 || selected.Contains(column.ColumnName));
				}
				catch (Exception ex)
				{
					TraceHelper.TraceError(ex);
					lblRows.Text = ex.Message;
				}
				finally
				{
					if (selected.Length != 0)
						Provider.SelectedColumns = selected;
				}
			}
			ValidatePage(false);
		}

		private void ApplyToProvider()
		{
			var columns = lstColumns.CheckedItems.Cast<object>().Select(_o => _o.ToString()).ToArray();
			// All columns checked means no $select at all.
			if (columns.Length == lstColumns.Items.Count)
				columns = new string[0];
			Provider.SelectedColumns = columns;
			Provider.Filter = String.IsNullOrWhiteSpace(txtFilter.Text) ? null : txtFilter.Text;
			Provider.MaxRows = (int)numMaxRows.Value;
		}

		/// <summary>
		/// Reads the preview with the current settings and shows the number of rows and the
		/// credits (rows times credits per row) the import costs.
		/// </summary>
		private void btnTest_Click(object sender, EventArgs e)
		{
			if (Provider == null)
				return;
			ApplyToProvider();
			try
			{
				Provider.TryRetrieveData(true);
				int? rows = Provider.RowCount;
				int? perRow = Provider.CreditsPerRow;
				lblRows.Text = String.Format("{0}: {1}", Resources.Rows, rows?.ToString() ?? "?");
				if (rows.HasValue && perRow.HasValue)
					lblCredits.Text = String.Format("{0}: {1}", Resources.Credits, rows.Value * perRow.Value);
				else
					lblCredits.Text = Resources.NoCredits;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex);
				lblRows.Text = ex.Message;
				lblCredits.Text = Resources.ErrorTips;
			}
		}

		/// <summary>
		/// Takes the settings over; the import costs credits, so the user confirms first.
		/// </summary>
		private void PageSelectQuery_FinishPressed(object sender, CancelEventArgs e)
		{
			if (e.Cancel || Provider == null)
				return;
			ApplyToProvider();
			if (MessageBox.Show(this, Resources.WarningCredits, Resources.DataApiTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
				e.Cancel = true;
		}
	}
}
