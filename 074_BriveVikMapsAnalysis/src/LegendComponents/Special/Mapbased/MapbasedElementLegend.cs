/*
 * Three legends for symbol analyses whose classes are drawn as text. The first shows each form
 * class in its font, the second renders size classes as text boxes, and the third combines a
 * class's font, colour and size in one text element. Each registers its property descriptors in a
 * static constructor, shows only non-empty classes and supports only the AlwaysUseLegendSettings
 * display mode. Class labels can be replaced by sample texts from SampleTextHelper. Each writes
 * its attribute before delegating to base serialization, and the size legend maps the
 * UseSampleTexts attribute onto its rectangle appearance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
	// ---------------------------------------------------------------------------

	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
	public class MapbasedTextuelleSymbolanalyseFormLegend : MapbasedSymbolanalyseFormLegend, ISampleTextSupport
	{
		static MapbasedTextuelleSymbolanalyseFormLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MapbasedTextuelleSymbolanalyseFormLegend));
		}

		private bool m_bUseSampleTexts = true;

		public MapbasedTextuelleSymbolanalyseFormLegend()
		{
			ShowNonemptyOnly = true;
		}

		// Hier steht eigentlich, die Art der Legende als lesbaren String.
		public override string LegendGenericName
		{
			get { return MapbasedLegendComponents_Resources.Schriftarten; }
		}

		[LTPropertyRes("BeispieltexteVerwenden")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseSampleTexts
		{
			get
			{
				return m_bUseSampleTexts;
			}
			set
			{
				if (m_bUseSampleTexts == value)
					return;
				m_bUseSampleTexts = value;
				RaisePropertyChanged("UseSampleTexts", !UseSampleTexts, UseSampleTexts);
			}
		}

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		/// <summary>
		/// Reuses or creates a SampleTextElement for the cell and returns without placing it when
		/// the analysis is not a SymbolanalyseImplementation. For a real class row of a classified
		/// form classification, it applies that class's font at the legend's size and label. Rows
		/// past the last class, or a classless classification, are placed without setting font or
		/// text.
		/// </summary>
		protected override void InsertPictureBox(int spalte, int zeile, object obj)
		{
			SampleTextElement wc = GetSubItem<SampleTextElement>(spalte, zeile, out bool neu);

			SymbolanalyseImplementation skai = KlassifizierteAnalyseImplementation as SymbolanalyseImplementation;
			if (skai == null)
				return;

			Werteklasse wert = skai.KlassifizierungForm.Restklasse;
			if ((zeile < skai.KlassifizierungForm.Count) && (!skai.KlassifizierungForm.Klassenlos))
			{
				wert = skai.KlassifizierungForm[zeile];

				// A class without a Tag is shown in the default sizeless font.
				SizelessFont f = wert.Tag != null ? wert.Tag as SizelessFont : SizelessFont.DefaultInstance;
				wc.Font = f.CreateFont(this.Font.Size, this.Font.Unit);
				wc.Text = wert.bezeichnung;

				if (UseSampleTexts)
				{
					// The sample text is looked up in column DataColumnIndex + FirstDataColumn and
					// replaces the label only when it is non-empty.
					var text = SampleTextHelper.GetSampleText(wert, m_analyse, DataColumnIndex + FirstDataColumn);
					if (!string.IsNullOrEmpty(text))
						wc.Text = text;
				}
			}
			SetChild(spalte, zeile, wc);
		}

		protected override void InsertCombiBox(int spalte, int zeile, Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			// Calling the base picture box here avoids the SampleTextElement path above, so
			// combination cells keep the base rendering.
			base.InsertPictureBox(spalte, zeile, obj);
		}

		protected override bool AdaptTextStyleFor(BriveVik.WindowlessComponents.Special.Predefined.ITextualElement te)
		{
			// A sample element keeps its own family and style but takes the legend's font size in
			// pixels and its text colour. The base styling is skipped.
			if (te is SampleTextElement)
			{
				// SampleText muß selbst seine Schriftart behalten.
				te.Font = new Font(te.Font.FontFamily,
					Font.Size,
					te.Font.Style,
					GraphicsUnit.Pixel);

				te.TextBrush = new SolidBrush(TextColor);

				return false;
			}
			else
				return base.AdaptTextStyleFor(te);
		}

		// ------------------------------------------------------------------------

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Attributes are read before ReadElements hands the content to the base reader. A
			// missing attribute keeps the current value.
			UseSampleTexts = helper.GetAttribute("UseSampleTexts", UseSampleTexts);
			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("UseSampleTexts", UseSampleTexts);
			helper.WriteBaseClass(base.WriteXml);
		}
	}

	// ---------------------------------------------------------------------------

	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
	public class MapbasedTextuelleSymbolanalyseSizeLegend : MapBasedSymbolanalyseSizeLegend
	{
		static MapbasedTextuelleSymbolanalyseSizeLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MapbasedTextuelleSymbolanalyseSizeLegend));
		}
		public MapbasedTextuelleSymbolanalyseSizeLegend()
		{
			ShowNonemptyOnly = true;
			// Sample-text-like scaling is the default appearance for new instances.
			DefRectElementAppearance = RectElementAppearance.ScaledDependingOnFontsize;
		}

		protected override void OnAnalyseChanged(IEnumerable<LTComponentChangedEventArgs> args)
		{
			base.OnAnalyseChanged(args);
		}

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		[TypeConverter(typeof(BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.TextualSymbolAnalysisRectElementAppearanceTypeConverter))]
		public override RectElementAppearance DefRectElementAppearance
		{
			get
			{
				return base.DefRectElementAppearance;
			}
			set
			{
				base.DefRectElementAppearance = value;
			}
		}

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		protected override TRequested CreateSubItem<TRequested>(int spalte, int zeile)
		{
			SymbolanalyseImplementation skai = KlassifizierteAnalyseImplementation as SymbolanalyseImplementation;

			// A FixedSizeRect request is answered with a FixedSizeText. For a real class row it
			// shows the class label, or the sample text when one exists. Sample text is always
			// tried here, since this legend has no UseSampleTexts switch.
			if (typeof(TRequested) == typeof(FixedSizeRect))
			{
				FixedSizeText tw = new FixedSizeText();

				if ((zeile < skai.KlassifizierungGroesse.Count) && (!skai.KlassifizierungGroesse.Klassenlos))
				{
					Werteklasse wert = skai.KlassifizierungGroesse[zeile];
					tw.Text = wert.bezeichnung;

					var text = SampleTextHelper.GetSampleText(wert, m_analyse, DataColumnIndex + FirstDataColumn);
					if (!string.IsNullOrEmpty(text))
						tw.Text = text;
				}
				return tw as TRequested;
			}
			return base.CreateSubItem<TRequested>(spalte, zeile);
		}


		protected override void InsertCombiBox(int spalte, int zeile, Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			// Every combination cell is drawn as a size box with the given size and brush.
			InsertSizeBox(spalte, zeile, fGroesse, farbe);
		}

		// Hier steht eigentlich, die Art der Legende als lesbaren String.
		public override string LegendGenericName
		{
			get { return MapbasedLegendComponents_Resources.Textgroessen; }
		}

		// ------------------------------------------------------------------------

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The old UseSampleTexts attribute is read as raw text before the base elements.
			string useSampleText = helper.GetAttribute("UseSampleTexts", string.Empty);

			helper.ReadElements(base.ReadXml);

			// Das kann er nicht mehr.
			if (object.Equals(useSampleText, "true"))
				DefRectElementAppearance = RectElementAppearance.ScaledDependingOnFontsize;
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// Written as true exactly when the appearance is ScaledDependingOnFontsize, so reading
			// the file back re-applies it.
			helper.WriteAttributeString("UseSampleTexts", DefRectElementAppearance == RectElementAppearance.ScaledDependingOnFontsize);
			helper.WriteBaseClass(base.WriteXml);
		}
		// ------------------------------------------------------------------------
	}

	// ---------------------------------------------------------------------------

	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
	public class MapbasedTextuelleSymbolanalyseCombiLegend : MapbasedSymbolanalyseCombiLegend
	{
		static MapbasedTextuelleSymbolanalyseCombiLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MapbasedTextuelleSymbolanalyseCombiLegend));
		}

		private bool m_bUseSampleTexts = true;

		public MapbasedTextuelleSymbolanalyseCombiLegend()
		{
			ShowNonemptyOnly = true;
		}

		[LTPropertyRes("BeispieltexteVerwenden")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseSampleTexts
		{
			get
			{
				return m_bUseSampleTexts;
			}
			set
			{
				if (m_bUseSampleTexts == value)
					return;

				m_bUseSampleTexts = value;
				RaisePropertyChanged("UseSampleTexts", !UseSampleTexts, UseSampleTexts);
				// Rebuilding the children makes a changed setting visible at once.
				InsertChildElements();
			}
		}

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		/// <summary>
		/// Label, colour, font and size all come from the colour classification row. Rows past its
		/// Count fall back to Restklasse, and there is no classless check here.
		/// </summary>
		protected override void InsertCombiBox(int spalte, int zeile, Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			FixedSizeText wc = GetSubItem<FixedSizeText>(spalte, zeile, out bool neu);

			SymbolanalyseImplementation skai = KlassifizierteAnalyseImplementation as SymbolanalyseImplementation;

			Werteklasse wert = skai.KlassifizierungFarbe.Restklasse;
			if (zeile < skai.KlassifizierungFarbe.Count)
			{
				wert = skai.KlassifizierungFarbe[zeile];
			}

			SizelessFont f = wert.Tag != null ? wert.Tag as SizelessFont : SizelessFont.DefaultInstance;
			float size = (float)wert.Symbolsize;

			if (Font != null)
				wc.Font = f.CreateFont(this.Font.Size, this.Font.Unit);
			wc.Text = wert.bezeichnung;

			// With scaleBox the extent is a square of the class's Symbolsize, so a Symbolsize of
			// 12 gives 12 by 12. Otherwise the box uses world units sized by the font size, or 100
			// by 100 without a font, and the nonlinear size logic is cleared.
			if (scaleBox)
				wc.FixedExtent = new SizeF(size, size);
			else
			{
				wc.MeasurementUnit = MetricUnitEx.World;
				if (Font != null)
					wc.FixedExtent = new SizeF(wc.Font.Size, wc.Font.Size);
				else
					wc.FixedExtent = new SizeF(100, 100);
				wc.ObjNonlinearSizeLogic = null;
			}
			wc.TextBrush = wert.farbe;

			if (UseSampleTexts)
			{
				// Unlike the other two legends, this lookup always uses column 1.
				var text = SampleTextHelper.GetSampleText(wert, m_analyse, 1);
				if (!string.IsNullOrEmpty(text))
					wc.Text = text;
			}
			SetChild(spalte, zeile, wc);
		}

		protected override bool AdaptTextStyleFor(BriveVik.WindowlessComponents.Special.Predefined.ITextualElement te)
		{
			// FixedSizeRect elements keep the style set when they were created, and the base
			// styling is skipped.
			if (te is FixedSizeRect)
			{
				// Hier brauch´ mer nichts....
				return false;
			}
			else
				return base.AdaptTextStyleFor(te);
		}

		// ------------------------------------------------------------------------

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The setter rebuilds the children whenever the value read differs from the current
			// one, and that happens before the base elements have been read.
			UseSampleTexts = helper.GetAttribute("UseSampleTexts", UseSampleTexts);
			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("UseSampleTexts", UseSampleTexts);
			helper.WriteBaseClass(base.WriteXml);
		}
		// ------------------------------------------------------------------------
	}
}
