/*
 * Builds the legends for record-based symbol analyses: colour, form, size and combination legends,
 * a histogram, and text-based variants of the colour, form and size legends. The size and
 * combination legends convert symbol sizes to measurement units through the static helper. They
 * ask for child elements to be inserted again whenever the converted size of one unit changes. The
 * text-based variants replace the colour, form or size boxes with text elements. Each element
 * shows a class label or a sample text from SampleTextHelper. The form and size variants also
 * store a "UseSampleTexts" attribute in their XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using Analysis=BriveVik.Maps.Analysis.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
	public static class SymbolanalyseLegendHelper
	{
		/// <summary>
		/// Returns fSymbolsize unchanged when the analysis does not provide a
		/// SymbolanalyseImplementation. Otherwise it multiplies the size by the ScaleX of the
		/// factor from the size classification unit to measurement units. For example, a size of 4
		/// with ScaleX 2.5 gives 10.
		/// </summary>
		public static float GetSymbolsizeInMeasurementUnits(Analysis a, float fSymbolsize)
		{
			SymbolanalyseImplementation impl = (a as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation as SymbolanalyseImplementation;
			if(impl == null)
				return fSymbolsize;

			MapBasedAnalysis mapBasedAnalysis = a as MapBasedAnalysis;
			RecordbasedAnalysis recordbasedAnalysis = a as RecordbasedAnalysis;

			// Stays a default-constructed SizeScale when the analysis is neither map-based nor
			// record-based.
			var skalierung = new SizeScale();
			// A map-based analysis takes its factor from its layer at the layer viewport's pivot,
			// while a record-based analysis uses its map's default viewport pivot.
			if (mapBasedAnalysis != null)
				skalierung = impl.KlassifizierungGroesseUnit.GetFactorKlassifizierungToMeasurement(mapBasedAnalysis.Layer, mapBasedAnalysis.Layer.Viewport.Pivot);
			else if (recordbasedAnalysis != null)
				skalierung = impl.KlassifizierungGroesseUnit.GetFactorKlassifizierungToMeasurement(recordbasedAnalysis.Map, recordbasedAnalysis.Map.DefaultViewport.Pivot);
			
			// Only the horizontal scale is applied, so a non-uniform scale affects legend sizes
			// through its X part alone.
			return (fSymbolsize * skalierung.ScaleX);
		}
	}
	
	
	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedSymbolanalyseFkLegend : RecordBasedClassifiedAnalysisLegend
	{
		protected override Classify.EditedFeature GetEditedFeature()
		{
			return Classify.EditedFeature.Farbe;
		}

		bool IsUmkreisLegende()
		{
			return (Analyse is Umkreisanalyse);
		}

		/// <summary>
		/// A circle analysis shows the transparent legend image of its circle implementation as its
		/// uniform image, and every other analysis keeps the base image.
		/// </summary>
		protected override object GetUniformImage()
		{
			if (IsUmkreisLegende())
			{
				var umkreisImpl = (Analyse as Umkreisanalyse)?.SymbolanalyseImplementation as UmkreisanalyseImplementation;

				return umkreisImpl.GetLegendTransparentImage();
			}

			return base.GetUniformImage();
		}
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedSymbolanalyseFormLegend : RecordBasedClassifiedAnalysisLegend
	{
		protected override Classify.EditedFeature GetEditedFeature()
		{
			return Classify.EditedFeature.Form;
		}
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedSymbolanalyseSizeLegend : RecordBasedClassifiedAnalysisScaleAdaptedLegend
	{
		protected override Classify.EditedFeature GetEditedFeature()
		{
			return Classify.EditedFeature.Größe;
		}

		public RecordbasedSymbolanalyseSizeLegend()
		{
			// Size legends draw their rectangles in colour by default.
			this.DefRectElementAppearance = RectElementAppearance.Color;
		}

		protected override float GetSymbolsizeInMeasurementUnits(float fSymbolsize)
		{
			return SymbolanalyseLegendHelper.GetSymbolsizeInMeasurementUnits(Analyse, fSymbolsize);
		}

		/// <summary>
		/// Holds the size of one symbol unit in measurement units from the last change check. It
		/// starts at 0, so the first check reports a change whenever the converted unit is not 0.
		/// </summary>
		private float fLastSymbolsize;

		/// <summary>
		/// Converting a size of 1 yields the current scale factor, so a change of layer, map or
		/// viewport that alters the factor also triggers a rebuild. For example, if the factor goes
		/// from 2 to 3, the method returns true and stores 3, and the next unchanged call returns
		/// false.
		/// </summary>
		protected override bool OnAnalyseChanged_MustInsertChildElements(IEnumerable<BriveVik.Common.ComponentModel.LTComponentChangedEventArgs> args)
		{
			if(base.OnAnalyseChanged_MustInsertChildElements(args))
				return true;
			
			var symbolsize = GetSymbolsizeInMeasurementUnits(1);
			if (symbolsize != fLastSymbolsize)
			{
				fLastSymbolsize = symbolsize;
				return true;
			}

			return false;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			// Element reading goes entirely through the base class, with no own attributes.
			new LTXmlReaderHelper(reader).ReadElements(base.ReadXml);
		}
	}



	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedSymbolanalyseCombiLegend : RecordBasedClassifiedAnalysisScaleAdaptedLegend
	{
		protected override Classify.EditedFeature GetEditedFeature()
		{
			return Classify.EditedFeature.Kombination;
		}

		protected override float GetSymbolsizeInMeasurementUnits(float fSymbolsize)
		{
			return SymbolanalyseLegendHelper.GetSymbolsizeInMeasurementUnits(Analyse, fSymbolsize);			
		}

		/// <summary>
		/// Same cache as in the size legend: the converted size of one unit at the last change
		/// check.
		/// </summary>
		private float fLastSymbolsize;

		/// <summary>
		/// Same rule as the size legend: a base request or a changed unit-size factor forces the
		/// child elements to be inserted again.
		/// </summary>
		protected override bool OnAnalyseChanged_MustInsertChildElements(IEnumerable<BriveVik.Common.ComponentModel.LTComponentChangedEventArgs> args)
		{
			if (base.OnAnalyseChanged_MustInsertChildElements(args))
				return true;

			var symbolsize = GetSymbolsizeInMeasurementUnits(1);
			if (symbolsize != fLastSymbolsize)
			{
				fLastSymbolsize = symbolsize;
				return true;
			}

			return false;
		}
	}

	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedSymbolanalyseHistogramm : RecordBasedClassifiedAnalysisHistogramm
	{
	}


	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedTextuelleSymbolanalyseFkLegend : RecordbasedSymbolanalyseFkLegend
	{
		/// <summary>
		/// Registers the type with the property-spec description provider once, before the type is
		/// first used.
		/// </summary>
		static RecordbasedTextuelleSymbolanalyseFkLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(RecordbasedTextuelleSymbolanalyseFkLegend));
		}

		public RecordbasedTextuelleSymbolanalyseFkLegend()
		{
			// Only non-empty classes are shown, and each class is shown as text in its class
			// colour by default.
			ShowNonemptyOnly = true;
			DefRectElementAppearance = RectElementAppearance.TextAndColor;
		}

		public override string LegendGenericName
		{
			get { return RecordbasedLegendComponents_Resources.Schriftfarben; }
		}

		/// <summary>
		/// Overridden only to attach the category, the property name and the restricted type
		/// converter; get and set pass straight through to the base.
		/// </summary>
		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		[TypeConverter(typeof(TextualSymbolAnalysisRectElementAppearanceTypeConverter))]
		public override RectElementAppearance DefRectElementAppearance
		{
			get { return base.DefRectElementAppearance; }
			set { base.DefRectElementAppearance = value; }
		}

		/// <summary>
		/// Casts the current analysis to BaseRecordbasedSymbolAnalysis each time, so it relies on
		/// the legend being bound to such an analysis.
		/// </summary>
		private SymbolanalyseImplementation GetImpl()
		{
			return (m_analyse as BaseRecordbasedSymbolAnalysis).SymbolanalyseImplementation;
		}

		/// <summary>
		/// Only the mode that always uses the legend's own settings is supported.
		/// </summary>
		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		/// <summary>
		/// In a combination, only the colour is shown; the size, scale flag and object arguments
		/// are ignored.
		/// </summary>
		protected override void InsertCombiBox(int spalte, int zeile, Drawing.Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			InsertColorBox(spalte, zeile, farbe);
		}

		protected override void InsertColorBox(int spalte, int zeile, Drawing.Brush brush)
		{
			// Any appearance other than text-and-colour falls back to the plain colour box.
			if (DefRectElementAppearance != RectElementAppearance.TextAndColor)
			{
				base.InsertColorBox(spalte, zeile, brush);
				return;
			}

			bool isNew;
			SampleTextElement t = GetSubItem<SampleTextElement>(spalte, zeile, out isNew);
			
			// A row at or beyond the class count uses the rest class. For example, with 3 colour
			// classes, row 3 shows the rest class.
			Classify.Werteklasse k = GetImpl().KlassifizierungFarbe.Restklasse;
			if (zeile < GetImpl().KlassifizierungFarbe.Count)
				k= GetImpl().KlassifizierungFarbe[zeile];

			// The class label is drawn in the class brush with the legend font, and a non-empty
			// sample text for the class replaces the label.
			t.Font = Font;
			t.TextBrush = k.farbe;
			t.Text = k.bezeichnung;

			var sampleExtractionResult = SampleTextHelper.GetSampleText(k, m_analyse, DataColumnIndex);
            if (!string.IsNullOrEmpty(sampleExtractionResult))
				t.Text = sampleExtractionResult;

			SetChild(spalte, zeile, t);
		}

		/// <summary>
		/// Sample text elements get their own clone of the legend font and return false instead of
		/// the base result; other elements go to the base.
		/// </summary>
		protected override bool AdaptTextStyleFor(WindowlessComponents.Special.Predefined.ITextualElement te)
		{
			if (te is SampleTextElement)
			{
				te.Font = (Drawing.Font) Font.Clone();
				return false;
			}
			else
			{
				return base.AdaptTextStyleFor(te);
			}
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The attribute is read before the elements are consumed. It is applied after the base
			// has read, so "true" overrides any appearance the base restored.
			string strText = helper.GetAttribute("UseSampleTexts", string.Empty);
			helper.ReadElements(base.ReadXml);
			
			if(string.Equals(strText, "true"))
				DefRectElementAppearance = RectElementAppearance.TextAndColor;
		}

		/// <summary>
		/// No UseSampleTexts attribute is written here, so only the base content is saved.
		/// </summary>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);

			helper.WriteBaseClass(base.WriteXml);
		}
	}


	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedTextuelleSymbolanalyseFormLegend : RecordbasedSymbolanalyseFormLegend , ISampleTextSupport
	{
		static RecordbasedTextuelleSymbolanalyseFormLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(RecordbasedTextuelleSymbolanalyseFormLegend));
		}

		public RecordbasedTextuelleSymbolanalyseFormLegend()
		{
			ShowNonemptyOnly = true;
		}

		public override string LegendGenericName
		{
			get { return RecordbasedLegendComponents_Resources.Schriftarten; }
		}

		private SymbolanalyseImplementation GetImpl()
		{
			return (m_analyse as BaseRecordbasedSymbolAnalysis).SymbolanalyseImplementation;
		}

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		/// <summary>
		/// Sample texts are used by default.
		/// </summary>
		private bool m_bUseSampleTexts = true;

		[LTPropertyRes("BeispieltexteVerwenden")]
		[TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
		public bool UseSampleTexts
		{
			get	{ return m_bUseSampleTexts; }
			set	
			{ 
				// Setting the same value again does nothing, so no change event is raised. The
				// event reports the negation of the new value as the old value.
				if(m_bUseSampleTexts == value)
					return;
				m_bUseSampleTexts = value;
				RaisePropertyChanged("UseSampleTexts", !UseSampleTexts, UseSampleTexts);
			}
		}

		/// <summary>
		/// Each form class row shows text in the font stored in the class Tag, or in the default
		/// sizeless font when Tag is null. The font is created at the legend font size in points.
		/// Rows beyond the class count, and every row of a classless classification, keep the
		/// element's existing font and text.
		/// </summary>
		protected override void InsertPictureBox(int spalte, int zeile, object obj)
		{
			bool isNew;
			SampleTextElement t = GetSubItem<SampleTextElement>(spalte, zeile, out isNew);

			Classify.Werteklasse k = GetImpl().KlassifizierungForm.Restklasse;
			if (zeile < GetImpl().KlassifizierungForm.Count && !GetImpl().KlassifizierungForm.Klassenlos)
			{
				k = GetImpl().KlassifizierungForm[zeile];
				var font = (k.Tag ?? SizelessFont.DefaultInstance) as SizelessFont;
				t.Font = font.CreateFont(Font.Size, Drawing.GraphicsUnit.Point);
				t.Text = k.bezeichnung;

				// The class label is kept unless sample texts are enabled and one is found for the
				// class.
				if(UseSampleTexts)
				{
					var sampleExtractionResult = SampleTextHelper.GetSampleText(k, m_analyse, DataColumnIndex);
					if (!string.IsNullOrEmpty(sampleExtractionResult))
						t.Text = sampleExtractionResult;
				}
			}

			SetChild(spalte, zeile, t);
		}

		/// <summary>
		/// Combinations use the base picture box rather than this class's text override.
		/// </summary>
		protected override void InsertCombiBox(int spalte, int zeile, Drawing.Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			base.InsertPictureBox(spalte, zeile, obj);
		}

		protected override bool AdaptTextStyleFor(WindowlessComponents.Special.Predefined.ITextualElement te)
		{
			if (te is SampleTextElement)
			{
				// The font family and style of the element are kept, the size is taken from the
				// legend font in pixel units, and the text is drawn in the legend text colour.
				te.Font = new Drawing.Font(te.Font.FontFamily, Font.Size, te.Font.Style, Drawing.GraphicsUnit.Pixel);
				te.TextBrush = new Drawing.SolidBrush(TextColor);
				return false;
			}
			return base.AdaptTextStyleFor(te);
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// The current value, true by default, is kept when the attribute is absent.
			UseSampleTexts = helper.GetAttribute("UseSampleTexts", UseSampleTexts);
			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);

			// The attribute is written before the base content, matching ReadXml, which reads it
			// before the elements.
			helper.WriteAttributeString("UseSampleTexts", UseSampleTexts);
			helper.WriteBaseClass(base.WriteXml);
		}
	}


	[DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
	public class RecordbasedTextuelleSymbolanalyseSizeLegend : RecordbasedSymbolanalyseSizeLegend
	{
		static RecordbasedTextuelleSymbolanalyseSizeLegend()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(RecordbasedTextuelleSymbolanalyseSizeLegend));
		}

		public RecordbasedTextuelleSymbolanalyseSizeLegend()
		{
			ShowNonemptyOnly = true;
			DefRectElementAppearance = RectElementAppearance.TextAndColor;
		}

		protected override void OnAnalyseChanged(IEnumerable<BriveVik.Common.ComponentModel.LTComponentChangedEventArgs> args)
		{
			base.OnAnalyseChanged(args);
		}

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		[TypeConverter(typeof(TextualSymbolAnalysisRectElementAppearanceTypeConverter))]
		public override RectElementAppearance DefRectElementAppearance
		{
			get { return base.DefRectElementAppearance; }
			set { base.DefRectElementAppearance = value; }
		}

		private SymbolanalyseImplementation GetImpl()
		{
			return (m_analyse as BaseRecordbasedSymbolAnalysis).SymbolanalyseImplementation;
		}

		public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return (mode == UniformAspectDisplayModes.AlwaysUseLegendSettings);
		}

		/// <summary>
		/// When a fixed-size rectangle is requested, a fixed-size text is created in its place. Its
		/// text is the class label or a non-empty sample text. Rows beyond the class count, and
		/// classless classifications, get a text element with no text set.
		/// </summary>
		protected override TRequested CreateSubItem<TRequested>(int spalte, int zeile)
		{
			if (typeof(TRequested) == typeof(WindowlessControls.FixedSizeRect))
			{
				WindowlessControls.FixedSizeText text = new WindowlessControls.FixedSizeText();

				Classify.Werteklasse k = GetImpl().KlassifizierungGroesse.Restklasse;
				if (zeile < GetImpl().KlassifizierungGroesse.Count && !GetImpl().KlassifizierungGroesse.Klassenlos)
				{
					k = GetImpl().KlassifizierungGroesse[zeile];
					text.Text = k.bezeichnung;

					var sampleExtractionResult = SampleTextHelper.GetSampleText(k, m_analyse, DataColumnIndex);
					if (!string.IsNullOrEmpty(sampleExtractionResult))
						text.Text = sampleExtractionResult;
				}

				return text as TRequested;
			}
			else
			{
				return base.CreateSubItem<TRequested>(spalte, zeile);
			}
		}

		protected override void InsertCombiBox(int spalte, int zeile, Drawing.Brush farbe, float fGroesse, bool scaleBox, object obj)
		{
			// Combinations become size boxes, using the given size and colour.
			InsertSizeBox(spalte, zeile, fGroesse, farbe);
		}

		public override string LegendGenericName
		{
			get { return RecordbasedLegendComponents_Resources.Textgroessen; }
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			string strText = helper.GetAttribute("UseSampleTexts", string.Empty);
			helper.ReadElements(base.ReadXml);

			// As in the colour variant, "true" is applied after the base has read and switches the
			// appearance to text and colour.
			if (string.Equals(strText, "true"))
				DefRectElementAppearance = RectElementAppearance.TextAndColor;
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);

			// "UseSampleTexts" is written as true exactly when the appearance is text and colour,
			// which ReadXml turns back into that appearance.
			helper.WriteAttributeString("UseSampleTexts", DefRectElementAppearance == RectElementAppearance.TextAndColor);
			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
