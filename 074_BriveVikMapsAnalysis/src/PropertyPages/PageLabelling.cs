using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Textfields;
using BriveVik.Data.Aggregation;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Wird benötigt, wenn Legendeneinträge gelabelt werden sollen. Die Analyse soll ILabelledAnalysis unterstützen.
	/// </summary>
	public partial class PageLabelling : UserControl
	{
		LabellingProperties m_labellingProperties = new LabellingProperties();

		IEnumerable<string> m_availableMacros = null;
		ILabelledAnalysis m_analysis = null;
		bool m_bUseAggregation = true;
		bool m_bUseMapMakros = true;

		/// <summary>
		/// Initialisiert eine neue Instanz der PageLabelling-Klasse
		/// </summary>
		public PageLabelling()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gibt an, ob Aggregationsmethoden verfügbar sind, d.h. angehängt werden können
		/// </summary>
		public bool UseAggregation
		{
			get
			{
				return m_bUseAggregation;
			}
			set
			{
				m_bUseAggregation = value;
				cbAggregat.Enabled = value;
			}
		}

		/// <summary>
		/// Gibt einen optionalen zusätzlichen Text an
		/// </summary>
		public string Erlaeuterung
		{
			get
			{
				return labelErlaeuterung.Text;
			}
			set
			{
				labelErlaeuterung.Text = value;
			}
		}

		/// <summary>
		/// Gibt an, ob Kartenmakros als Text eingefügt werden dürfen
		/// </summary>
		public bool AllowMapMakros
		{
			get
			{
				return m_bUseMapMakros;
			}
			set
			{
				m_bUseMapMakros = value;
				cbMapMakros.Enabled = value;
				btnInsertMapMakro.Enabled = value;
			}
		}

		/// <summary>
		/// Kartenmakros werden als deren Klartext angezeigt.
		/// </summary>
		public BriveVik.Data.Matching.IMacroTranslation MacroTranslation { get; set; }

		/// <summary>
		/// Gibt/Legt die auswählbaren Kartenmakros fest, sofern sie unterstützt werden
		/// </summary>
		public IEnumerable<string> AvailableMacros
		{
			get
			{
				return m_availableMacros;
			}
			set
			{
				m_availableMacros = value;

				cbMapMakros.Items.Clear();
				string sMakroKlar;
				// Throws on null; MacroTranslation must be set before this so the list shows plain
				// text.
				foreach(string sMakro in m_availableMacros)
				{
					sMakroKlar = sMakro;
					if (MacroTranslation != null)
					{
						sMakroKlar = MacroTranslation.ConvertMacroToKlartext(sMakro);
					}
					cbMapMakros.Items.Add(sMakroKlar);
				}

				if (cbMapMakros.Items.Count > 0)
				{
					cbMapMakros.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Verbirgt die Eigenschafts-Steuerelemente und verkleinert das Control entsprechend.
		/// </summary>
		public void HideProperties()
		{
			propertyGrid1.Visible = false;
			horizontalRule1.Visible = false;

			// Cuts the control off at the rule's top, so the hidden controls must lie below it.
			Height = horizontalRule1.Location.Y;
		}

		#region Eventhandling
		void button1_Click(object sender, EventArgs e)
		{
			string sPaste = null;
			BriveVik.Data.Common.Column dataColumn = (BriveVik.Data.Common.Column)cbSpalte.SelectedItem;
			if (m_bUseAggregation)
			{
				// Example: caption "Einwohner" with mode "Summe" inserts "[Einwohner;Summe]". The
				// caption is mapped back to the column name when the text changes.
				sPaste = string.Format("[{0};{1}]", dataColumn.Caption, ((IAggregationMode)cbAggregat.SelectedItem).Description);
			}
			else
			{
				sPaste = string.Format("[{0}]", dataColumn.Caption);
			}
			textBox1.Paste(sPaste);
		}

		/// <summary>
		/// Wert festlegen (je nachdem die üblichen Analyse\Selection-Objekte)
		/// </summary>
		public ILabelledAnalysis Analyse
		{
			get
			{
				return m_analysis;
			}
			set
			{
				m_analysis = value;
				
				cbSpalte.Items.Clear();
				// Columns marked "Hidden" are left out of the picker, but the tag resolution below
				// still uses all columns. Existing tags for hidden columns therefore keep
				// resolving.
				foreach (var column in m_analysis.AvailableLabellingColumns)
				{
					if (!column.ExtendedProperties.ContainsKey("Hidden"))
					{
						cbSpalte.Items.Add(column);
					}
				}

				if (cbSpalte.Items.Count > 0)
				{
					cbSpalte.SelectedIndex = 0;
				}

				// Macros are turned into plain text first and columns second; textBox1_TextChanged
				// reverses both in the opposite order.
				string sTextFormatKlar = m_analysis.TextFormat;
				if (MacroTranslation != null)
				{
					sTextFormatKlar = MacroTranslation.ResolveMacrosToKlartexts(sTextFormatKlar);
				}
				// Tabellenspalten werden immer als Klartext angezeigt.
				sTextFormatKlar = ResolveDataColumnsToKlartext(sTextFormatKlar);
				// This fires textBox1_TextChanged, which writes the format straight back to the
				// analysis, so m_analysis must already be set.
				textBox1.Text = sTextFormatKlar;

				this.textBoxMissingDataText.Text = m_analysis.DefaultText;

				// Anzeige der Analysequelle, was in der Regel eine Tabelle ist.
				Analysis analysis = m_analysis as Analysis;
				// The table box is only filled for Analysis instances; otherwise it keeps its
				// previous text.
				if (analysis != null && analysis.DataSource is BriveVik.Common.ComponentModel.ILTComponent baseTableProvider)
				{
					textBoxTabelle.Text = baseTableProvider.Caption;
				}

				m_labellingProperties.Analyse = value;
				propertyGrid1.SelectedObject = m_labellingProperties;
			}
		}

		void textBox1_TextChanged(object sender, EventArgs e)
		{
			string sTextFormat = textBox1.Text;
			if (MacroTranslation != null)
			{
				sTextFormat = MacroTranslation.ResolveKlartextsToMacros(sTextFormat);
			}
			// Tabellenspalten aus dem Klarnamen der Spalten wieder in den vollständigen Namen umwandeln.
			sTextFormat = ResolveDataColumnsFromKlartext(sTextFormat);
			m_analysis.TextFormat = sTextFormat;
		}

		private void cbSpalte_SelectedIndexChanged(object sender, EventArgs e)
		{
			cbAggregat.SelectedItem = null;
			FillAggregation();
		}

		/// <summary>
		/// Füllt cbAggregat nach Auswahl von Spalte
		/// </summary>
		protected void FillAggregation()
		{
			// If no DataColumn is selected, the cast yields null, the exception is swallowed and
			// the modes for string are offered.
			Type typeDataColumn = typeof(string);
			try
			{
				BriveVik.Data.Common.Column dataColumn = cbSpalte.SelectedItem as BriveVik.Data.Common.Column;
				typeDataColumn = dataColumn.DataType;
			}
			catch { }

			// Keep the current mode before the list is cleared so that it can be selected again
			// afterwards. The column change handler sets it to null first, so a new column gets
			// the default mode instead.
			IAggregationMode aggregationMode = (IAggregationMode)cbAggregat.SelectedItem;

			Array arrayModes = Enum.GetValues(typeof(AggregationMode));
			cbAggregat.Items.Clear();
			foreach (AggregationMode mode in arrayModes)
			{
				if (AggregationModeProvider.IsInternalAggregationMode(mode))
				{
					continue;
				}
				IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(mode);
				if (am.CanUseFor(typeDataColumn))
				{
					cbAggregat.Items.Add(am);

					if (aggregationMode == null)
					{
						// With no previous mode, take the first of Alle or Roh in enum order that
						// can be used for this column type.
						if (mode == AggregationMode.Sum || mode == AggregationMode.First)
						{
							aggregationMode = am;
						}
					}
				}
			}

			cbAggregat.SelectedItem = aggregationMode;

			// A previous mode that is not in the new list leaves no selection, so fall back to the
			// first entry.
			if (cbAggregat.SelectedIndex == -1 && cbAggregat.Items.Count > 0)
			{
				cbAggregat.SelectedIndex = 0;
			}
		}

		private void cbSpalte_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
		{
			BriveVik.Data.Common.Column dataColumn = item as BriveVik.Data.Common.Column;
			image = null;
			if (dataColumn == null)
			{
				return;
			}

			if (dataColumn.DataType == typeof(string))
			{
				image = Properties.Resources.Alphabetisch.FromGDI();
			}
			else
			{
				image = Properties.Resources.Numerisch.FromGDI();
			}
		}

		void btnInsertMapMakro_Click(object sender, EventArgs e)
		{
			string sPaste = null;
			if (cbMapMakros.SelectedIndex < 0)
			{
				return;
			}

			sPaste = string.Format("[{0}]", cbMapMakros.SelectedItem.ToString());
			textBox1.Paste(sPaste);
		}

		private void textBoxMissingDataText_CommitChange(object sender, EventArgs e)
		{
			// Written only on commit, which the designer fires when the field loses focus.
			m_analysis.DefaultText = textBoxMissingDataText.Text;
		}

		private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{

		}

		private string ResolveDataColumnsToKlartext(string s)
		{
			string r = s;

			// Zunächst müssen wir einmal die Tags herausfinden.
			List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(s, "");
			// Alle Spalten aus der verlinkten Tabelle
			List<Tag> allTags = m_analysis.AvailableLabellingColumns.Select(_c => new Tag { ColumnName = _c.Name, ColumnCaption = _c.Caption }).ToList();

			foreach (Tag tag in tags)
			{
				// Finde Tag zum Namen. Wir schauen zunächst nach ob eine Tabellenspalte mit diesem Klartext existiert,
				// ersatzweise nach einer Spalte mit diesem Namen.

				Tag tagExists = BriveVik.Data.Matching.Tags.Tag.FindTagByDisplayName(allTags, tag.ColumnCaption, tag.AggregationModeRequired);
				// Texts that store the full column name instead of the caption are matched through
				// the column name.
				if (tagExists == null)
				{
					tagExists = BriveVik.Data.Matching.Tags.Tag.FindTagByColumnName(allTags, tag.ColumnName, tag.AggregationModeRequired);
				}
				if (tagExists != null)
				{
					tag.ColumnName = tagExists.ColumnName;
					tag.ColumnCaption = tagExists.ColumnCaption;
				}
				// Replace changes every copy of the tag at once, so a repeated tag is already
				// replaced after its first pass.
				r = r.Replace(tag.TagText, tag.ToStringColumnCaption());
			}

			return r;
		}

		private string ResolveDataColumnsFromKlartext(string s)
		{
			string r = s;

			// Zunächst müssen wir einmal die Tags herausfinden.
			List<Tag> tags = BriveVik.Data.Matching.Tags.Tag.ParseTags(r, "");
			// Alle Spalten aus der verlinkten Tabelle
			List<Tag> allTags = m_analysis.AvailableLabellingColumns.Select(_c => new Tag { ColumnName = _c.Name, ColumnCaption = _c.Caption }).ToList();

			foreach (Tag tag in tags)
			{
				// Finde Tag zum Klartext der Spalte.

				Tag tagExists = BriveVik.Data.Matching.Tags.Tag.FindTagByDisplayName(allTags, tag.ColumnCaption, tag.AggregationModeRequired);
				if (tagExists != null)
				{
					tag.ColumnName = tagExists.ColumnName;
				}
				r = r.Replace(tag.TagText, tag.ToStringColumnName());
			}

			return r;
		}
		#endregion
	}
}
