/*
 * Shows summary statistics of up to two value sequences in a grid of label and value columns.
 * Setting either data property rebuilds the whole grid: rows for the unaggregated data come first,
 * then rows for the aggregated data. A sequence adds rows only when it has non-null items. Each
 * non-empty sequence gets minimum and maximum rows, then sum and average if its first item's type
 * is numeric, otherwise a median row. Row labels come from localized texts created in the designer
 * code.
 */
namespace BriveVik.Maps.Analysis.Common.UI
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Controls.Localization;
	using BriveVik.Data.Aggregation;

	/// <summary>
	/// Local statistic, shows in a dataGridView the statistics of an enumeration like the average value, max, min etc.
	/// </summary>
	[ToolboxItem(false)]
	public class ColumnStatistik : UserControl
	{
		public ColumnStatistik()
		{
			InitializeComponent();
			dataGridView1.DefaultDataError();
		}

		IEnumerable m_daten;

		/// <summary>
		/// Aggregated data for the statistic; consist normally of featurecollections.
		/// </summary>
		public IEnumerable AggregierteDaten
		{
			get
			{
				return m_daten;
			}
			set
			{
				m_daten = value;
				// Each assignment rebuilds the grid from both sequences, not just this one.
				ShowData();
			}
		}

		private static object[] GetAsArray(IEnumerable en)
		{
			if (en == null)
			{
				return null;
			}
			ArrayList list = new ArrayList();
			IEnumerator enm = en.GetEnumerator();
			while (enm.MoveNext())
			{
				// Null items are dropped, so a sequence holding only nulls counts as empty and
				// adds no rows.
				if (enm.Current != null)
				{
					list.Add(enm.Current);
				}
			}
			return list.ToArray();
		}

		IEnumerable m_originaldaten;
		/// <summary>
		/// disaggregated data for the statistic; consists normally of IDataRecord.
		/// </summary>
		public IEnumerable UnaggregierteDaten
		{
			get
			{
				return m_originaldaten;
			}
			set
			{
				m_originaldaten = value;
				ShowData();
			}
		}

		protected void ShowData()
		{
			dataGridView1.Rows.Clear();

			// Pass 0 reads the unaggregated data and pass 1 the aggregated data, with no separator
			// row; e.g. two numeric sequences give eight rows.
			for (int i = 0; i < 2; i++)
			{
				IEnumerable en = i == 0 ? m_originaldaten : m_daten;
				if (en != null)
				{
					object[] data = GetAsArray(en);
					if (data != null && data.Length != 0)
					{
						// Only the first item's type decides the numeric branch; the other items'
						// types are not checked.
						Type t = data[0].GetType();
						bool isnumeric = t.IsNumericType();
						Minimum min = new Minimum();
						dataGridView1.Rows.Add(new object[] { (string)localizedTextMinimum, min.Calc(data) });
						Maximum max = new Maximum();
						dataGridView1.Rows.Add(new object[] { (string)localizedTextMaximum, max.Calc(data) });
						if (isnumeric)
						{
							Sum sum = new Sum();
							dataGridView1.Rows.Add(new object[] { (string)localizedTextSumme, sum.Calc(data) });
							Average avg = new Average();
							dataGridView1.Rows.Add(new object[] { (string)localizedTextMittelwert, avg.Calc(data) });
						}
						else
						{
							Median median = new Median();
							dataGridView1.Rows.Add(new object[] { (string)localizedTextMedian, median.Calc(data) });
						}
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components holds the localized texts created in InitializeComponent, so disposing it
			// releases them.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		private System.ComponentModel.IContainer components;
		private DataGridView dataGridView1;
		private DataGridViewTextBoxColumn ColumnFeature;
		private DataGridViewTextBoxColumn ColumnValue;
		private LocalizedText localizedTextMinimum;
		private LocalizedText localizedTextSumme;
		private LocalizedText localizedTextMittelwert;
		private LocalizedText localizedTextMedian;
		private LocalizedText localizedTextMaximum;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnStatistik));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.ColumnFeature = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.localizedTextMinimum = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextMaximum = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextSumme = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextMittelwert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextMedian = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			//
			// dataGridView1
			//
			this.dataGridView1.AccessibleDescription = null;
			this.dataGridView1.AccessibleName = null;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.Silver;
			this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dataGridView1, "dataGridView1");
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.BackgroundImage = null;
			this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFeature,
            this.ColumnValue});
			this.dataGridView1.Font = null;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.RowHeadersVisible = false;
			//
			// ColumnFeature
			//
			resources.ApplyResources(this.ColumnFeature, "ColumnFeature");
			this.ColumnFeature.Name = "ColumnFeature";
			this.ColumnFeature.ReadOnly = true;
			//
			// ColumnValue
			//
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.ColumnValue.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.ColumnValue, "ColumnValue");
			this.ColumnValue.Name = "ColumnValue";
			this.ColumnValue.ReadOnly = true;
			//
			// localizedTextMinimum
			//
			resources.ApplyResources(this.localizedTextMinimum, "localizedTextMinimum");
			//
			// localizedTextMaximum
			//
			resources.ApplyResources(this.localizedTextMaximum, "localizedTextMaximum");
			//
			// localizedTextSumme
			//
			resources.ApplyResources(this.localizedTextSumme, "localizedTextSumme");
			//
			// localizedTextMittelwert
			//
			resources.ApplyResources(this.localizedTextMittelwert, "localizedTextMittelwert");
			//
			// localizedTextMedian
			//
			resources.ApplyResources(this.localizedTextMedian, "localizedTextMedian");
			//
			// ColumnStatistik
			//
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.dataGridView1);
			this.Font = null;
			this.Name = "ColumnStatistik";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
