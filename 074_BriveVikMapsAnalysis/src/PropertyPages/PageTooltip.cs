using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Data.Common;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Eigenschaftsseite für den Tooltip-Text einer Analyse (ITooltipProvidingAnalysis): Tooltips
	/// ein/aus, Textformat mit Spalten-Makros, und auf Wunsch ein automatisch erzeugter Text.
	/// </summary>
	public class PageTooltip : UserControl
	{
		/// <summary>
		/// Argumente für AutoTooltipRequested: der Empfänger schreibt den erzeugten Text in Text.
		/// </summary>
		public class TooltipTextEventArgs : EventArgs
		{
			/// <summary>Der erzeugte Tooltip-Text</summary>
			public string Text { get; set; }

			/// <summary>
			/// Gibt an, ob die Datenspalte mit dem angegebenen Index nicht in den Tooltip soll
			/// (die Analyse nennt an diesem Index keine Spalte).
			/// </summary>
			public bool ShouldSkip(RecordbasedAnalysis analysis, int dataColumnIndex)
			{
				return string.IsNullOrEmpty(analysis.DataColumnNames[dataColumnIndex]);
			}
		}

		Analysis m_analysis;
		IDataSource m_sourceTable;
		bool m_bInit;

		Label labelErlaeuterung;
		CheckBox cbEnabled;
		ComboBox cbSpalte;
		Button btnInsert;
		Button btnAuto;
		TextBox textBox1;

		/// <summary>
		/// Wird ausgelöst, wenn der Anwender einen automatisch erzeugten Tooltip-Text anfordert.
		/// </summary>
		public event EventHandler<TooltipTextEventArgs> AutoTooltipRequested;

		/// <summary>
		/// Initialisiert eine neue Instanz der PageTooltip-Klasse
		/// </summary>
		public PageTooltip()
		{
			labelErlaeuterung = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40 };
			cbEnabled = new CheckBox { Dock = DockStyle.Top, Text = "Tooltips anzeigen", Checked = true };
			var panel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32, WrapContents = false };
			cbSpalte = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
			btnInsert = new Button { Text = "Einfügen", AutoSize = true };
			btnAuto = new Button { Text = "Automatisch", AutoSize = true };
			panel.Controls.Add(cbSpalte);
			panel.Controls.Add(btnInsert);
			panel.Controls.Add(btnAuto);
			textBox1 = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, AcceptsTab = true, ScrollBars = ScrollBars.Both };

			Controls.Add(textBox1);
			Controls.Add(panel);
			Controls.Add(cbEnabled);
			Controls.Add(labelErlaeuterung);

			btnInsert.Click += btnInsert_Click;
			btnAuto.Click += btnAuto_Click;
			cbEnabled.CheckedChanged += cbEnabled_CheckedChanged;
			textBox1.TextChanged += textBox1_TextChanged;
		}

		/// <summary>
		/// Die Analyse, deren Tooltip bearbeitet wird. Eine Analyse ohne Tooltips
		/// (ITooltipProvidingAnalysis) wird nicht übernommen: Analyse bleibt dann null.
		/// </summary>
		public Analysis Analyse
		{
			get
			{
				return m_analysis;
			}
			set
			{
				m_analysis = value is ITooltipProvidingAnalysis ? value : null;
				FillColumns();

				var tpa = m_analysis as ITooltipProvidingAnalysis;
				m_bInit = true;
				try
				{
					cbEnabled.Checked = tpa == null || tpa.TooltipsEnabled;
					textBox1.Text = tpa?.TooltipTextFormat ?? string.Empty;
				}
				finally
				{
					m_bInit = false;
				}
			}
		}

		/// <summary>
		/// Gibt einen optionalen zusätzlichen Text an
		/// </summary>
		public string Erlaeuterung
		{
			get { return labelErlaeuterung.Text; }
			set { labelErlaeuterung.Text = value; }
		}

		/// <summary>
		/// Tabelle, deren Spalten zum Einfügen angeboten werden; ohne Angabe die beschriftbaren
		/// Spalten der Analyse.
		/// </summary>
		public IDataSource SourceTable
		{
			get { return m_sourceTable; }
			set
			{
				m_sourceTable = value;
				FillColumns();
			}
		}

		/// <summary>
		/// Gibt an, ob ein automatisch erzeugter Tooltip-Text angeboten wird.
		/// </summary>
		public bool AllowAutoTooltips
		{
			get { return btnAuto.Visible; }
			set { btnAuto.Visible = value; }
		}

		void FillColumns()
		{
			cbSpalte.Items.Clear();
			IEnumerable<Column> columns = null;
			if (m_sourceTable != null)
				columns = m_sourceTable.Columns;
			else if (m_analysis is ILabelledAnalysis la)
				columns = la.AvailableLabellingColumns;
			if (columns != null)
			{
				foreach (Column c in columns)
					cbSpalte.Items.Add(c);
			}
			cbSpalte.DisplayMember = "Caption";
			if (cbSpalte.Items.Count > 0)
				cbSpalte.SelectedIndex = 0;
		}

		void btnInsert_Click(object sender, EventArgs e)
		{
			var column = cbSpalte.SelectedItem as Column;
			if (column == null)
				return;
			Tag tag = new Tag();
			tag.ColumnName = column.Name;
			tag.ColumnCaption = column.Caption;
			textBox1.Paste(tag.ToStringColumnName());
		}

		void btnAuto_Click(object sender, EventArgs e)
		{
			var args = new TooltipTextEventArgs();
			AutoTooltipRequested?.Invoke(this, args);
			if (args.Text != null)
				textBox1.Text = args.Text;
		}

		void cbEnabled_CheckedChanged(object sender, EventArgs e)
		{
			if (m_bInit)
				return;
			if (m_analysis is ITooltipProvidingAnalysis tpa)
				tpa.TooltipsEnabled = cbEnabled.Checked;
		}

		void textBox1_TextChanged(object sender, EventArgs e)
		{
			if (m_bInit)
				return;
			if (m_analysis is ITooltipProvidingAnalysis tpa)
				tpa.TooltipTextFormat = textBox1.Text;
		}
	}
}
