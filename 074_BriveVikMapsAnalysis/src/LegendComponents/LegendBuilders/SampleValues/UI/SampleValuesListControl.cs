using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues.UI
{
	/// <summary>
	/// Drop-down list of the sample values of a legend: one row per value with its label. In
	/// LabelsOnly mode only the labels can be changed. The values are converted with the
	/// collection's ValuesConverter when one is set. "OK" asks the editor to close the drop-down
	/// (CloseRequested); SampleValueCollection then holds the edited values.
	/// </summary>
	[ToolboxItem(false)]
	public class SampleValuesListControl : UserControl
	{
		private readonly DataGridView m_grid;
		private readonly Button m_btnOk;
		private SampleValueCollection m_collection;
		private SampleValueCollectionEditModes m_editMode = SampleValueCollectionEditModes.Default;

		/// <summary>Raised when the user has finished editing.</summary>
		public event EventHandler CloseRequested;

		public SampleValuesListControl()
		{
			m_grid = new DataGridView();
			m_grid.Dock = DockStyle.Fill;
			m_grid.AllowUserToResizeRows = false;
			m_grid.RowHeadersVisible = false;
			m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			m_grid.Columns.Add("Value", "Wert");
			m_grid.Columns.Add("Label", "Beschriftung");

			m_btnOk = new Button();
			m_btnOk.Text = "OK";
			m_btnOk.Dock = DockStyle.Bottom;
			m_btnOk.Click += (s, e) => CloseRequested?.Invoke(this, EventArgs.Empty);

			Controls.Add(m_grid);
			Controls.Add(m_btnOk);
			Size = new System.Drawing.Size(260, 200);
		}

		/// <summary>How the values may be edited.</summary>
		public SampleValueCollectionEditModes SampleValueCollectionEditMode
		{
			get { return m_editMode; }
			set
			{
				m_editMode = value;
				bool labelsOnly = value == SampleValueCollectionEditModes.LabelsOnly;
				m_grid.Columns["Value"].ReadOnly = labelsOnly;
				m_grid.AllowUserToAddRows = !labelsOnly;
				m_grid.AllowUserToDeleteRows = !labelsOnly;
			}
		}

		/// <summary>The edited collection; reading it takes over the rows of the list.</summary>
		public SampleValueCollection SampleValueCollection
		{
			get
			{
				if (m_collection == null)
					return null;
				m_grid.EndEdit();
				var values = new System.Collections.Generic.List<IConvertible>();
				var labels = new System.Collections.Generic.List<string>();
				foreach (DataGridViewRow row in m_grid.Rows)
				{
					if (row.IsNewRow)
						continue;
					IConvertible value = ParseValue(row.Cells[0].Value);
					if (value == null)
						continue;
					values.Add(value);
					labels.Add(row.Cells[1].Value as string);
				}
				m_collection.SetValuesAndLabels(values, labels);
				return m_collection;
			}
			set
			{
				m_collection = value;
				m_grid.Rows.Clear();
				if (m_collection == null)
					return;
				foreach (SampleValueDefinition svd in m_collection)
					m_grid.Rows.Add(FormatValue(svd.Value), svd.Label);
			}
		}

		private string FormatValue(IConvertible value)
		{
			if (value == null)
				return string.Empty;
			TypeConverter tc = m_collection?.ValuesConverter;
			if (tc != null && tc.CanConvertTo(typeof(string)))
				return tc.ConvertToString(value);
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		private IConvertible ParseValue(object cell)
		{
			if (cell is IConvertible && !(cell is string))
				return (IConvertible)cell;
			string text = cell as string;
			if (string.IsNullOrWhiteSpace(text))
				return null;
			TypeConverter tc = m_collection?.ValuesConverter;
			if (tc != null && tc.CanConvertFrom(typeof(string)))
			{
				try
				{
					return tc.ConvertFromString(text) as IConvertible;
				}
				catch (Exception)
				{
					return null;
				}
			}
			double d;
			if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
				return d;
			return null;
		}
	}
}
