/*
 * Shows a record-based symbol-analysis legend whose cells are text rather than drawn symbols.
 * InsertCombiBox takes the colour classification from the analysis implementation and picks the
 * class for each row. It then fills a text cell with that class's font, brush and label, or with a
 * sample text. UseSampleTexts is stored as an XML attribute, and changing it rebuilds the child
 * elements.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
	using BriveVik.Maps.Analysis.Common;
	using BriveVik.Maps.Analysis.Recordbased;
	using Classify;
	using Common;
	using Drawing;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.Xml;
	using WindowlessComponents;
	using WindowlessComponents.Special.Predefined;
	using WindowlessControls;

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedTextuelleSymbolanalyseCombiLegend : RecordbasedSymbolanalyseCombiLegend, ISampleTextSupport
	{
		static RecordbasedTextuelleSymbolanalyseCombiLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(RecordbasedTextuelleSymbolanalyseCombiLegend));
		}

		#region CTOR
		/// <summary>
		/// CTOR
		/// </summary>
		public RecordbasedTextuelleSymbolanalyseCombiLegend() 
		{
			// Legends of this kind start out hiding empty classes.
			base.ShowNonemptyOnly = true;
		}

		#endregion		

		#region Fields
		private bool m_bUseSampleTexts = true;
		#endregion

		#region PRoperties
		[LTPropertyRes("BeispieltexteVerwenden"), TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
		public bool UseSampleTexts
		{
			get { return m_bUseSampleTexts; }
			set
			{
				// Returning early on an unchanged value avoids a change event and a rebuild of the
				// cells.
				if (m_bUseSampleTexts == value) return;

				m_bUseSampleTexts = value;
		
				// The value has just flipped, so the old value is its negation.
				RaisePropertyChanged("UseSampleTexts", !UseSampleTexts, UseSampleTexts);

				// Rebuilds the cells so they switch between labels and sample texts.
				InsertChildElements();
			}
		}
		#endregion

		private SymbolanalyseImplementation GetImpl()
		{
			// Requires m_analyse to be a BaseRecordbasedSymbolAnalysis; any other type fails the
			// cast.
			return ((BaseRecordbasedSymbolAnalysis)m_analyse).SymbolanalyseImplementation;
		}

		#region IUniformAspect Members

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			// Cells always use the legend's own display settings.
			return mode == UniformAspectDisplayModes.AlwaysUseLegendSettings;
		}		


		#endregion

		protected override void InsertCombiBox(int spalte, int zeile, 
			BriveVik.Drawing.Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			bool bCreated;
			FixedSizeText frect =
				GetSubItem<FixedSizeText>(spalte, zeile, out bCreated);

			var kl = GetImpl().KlassifizierungFarbe;

			Werteklasse kla = kl.Restklasse;
			// Rows past the class list use the remainder class; with 3 classes, row 3 gets
			// Restklasse.
			if (zeile < kl.Count)
				kla = kl[zeile];

			// A class with no Tag falls back to the default font.
			SizelessFont sizelessFont = (kla.Tag ?? SizelessFont.DefaultInstance) as SizelessFont;
			float fSize = (float)kla.Symbolsize;

			// The font face comes from the class, but the size comes from the legend font.
			if (Font != null)
				frect.Font = sizelessFont.CreateFont(Font.Size, GraphicsUnit.World);
			frect.TextBrush = kla.farbe;
			frect.Text = kla.bezeichnung;

			if (UseSampleTexts)
			{
				String txt = SampleTextHelper.GetSampleText(kla, m_analyse, DataColumnIndex);
				// An empty sample text keeps the class label.
				if (!string.IsNullOrEmpty(txt))
					frect.Text = txt;
			}

			// With scaleBox the cell takes the class symbol size; otherwise it takes the legend
			// font size in world units, without nonlinear scaling.
			if (scaleBox)
			{
				frect.FixedExtent = new SizeF(fSize, fSize);
			}
			else
			{
				frect.MeasurementUnit = MetricUnitEx.World; 
				if (Font != null)
				{
					frect.FixedExtent = new SizeF(Font.Size, Font.Size);
				}
				else
				{
					//Nur für den InDesigner, ist dann ggf.nur Heigt und Widht egal
					frect.FixedExtent = new SizeF(100, 100);
				}
				frect.ObjNonlinearSizeLogic = null;
			}

			SetChild(spalte, zeile, frect);
		}

		protected override bool AdaptTextStyleFor(ITextualElement te)
		{
			// FixedSizeRect elements keep their per-class style and are not restyled.
			if (te is FixedSizeRect)
				return false;
			
			return base.AdaptTextStyleFor(te);
		}

		#region IXmlPersistable Members

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			// A missing attribute keeps the current value; setting it through the property may
			// rebuild the cells before the base elements are read.
			UseSampleTexts = h.GetAttribute("UseSampleTexts", UseSampleTexts);

			h.ReadElements(base.ReadXml);
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			// Written as an attribute ahead of the base content, matching ReadXml.
			h.WriteAttributeString("UseSampleTexts", UseSampleTexts);

			h.WriteBaseClass(base.WriteXml);
		}
		#endregion
	}
}
