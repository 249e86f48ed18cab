using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Internal;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.Drawing.Design;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders {

/// <summary>
/// Ermöglicht die Erzeugung von Karten-Legenden, wie sie bei BlattserienLegende, BlattserienUebersichtLegendenBuilder, MultiLineLegendBuilder
/// und AllgemeineBlattLegende verwendet werden.
/// </summary>
[DefaultResourceClass(typeof(LegendBuilders_Resources))]
public class MultiLineLegendBuilder :
		BaseAnalysisLegendBuilder, ILegendEntryHitInfo, ISampleValuesSupport, IHighlightableRegions {

	#region Defaults

	private float? _nlfLastFonstSize = null;
	private ILegendDescription _lastUsedLegendDescription = null;

	private string m_classLabel = "{Muster}|{Bezeichnung}";
	private ShowRestklasseModes m_showRestklasseMode;
	private bool m_bShowNonemptyOnly = false;
	private UniformAspectDisplayModes uniformAspectDisplayMode;

	private string m_strZwischen = LegendBuilders_Resources.BisUnter;
	private string m_strEmptyVon = LegendBuilders_Resources.Unter;
	private string m_strEmptyBis = LegendBuilders_Resources.UndMehr;
	private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;
	private bool _userCanChangeSampleValueStyle = true;

	private SampleValueStyle m_sampleValueStyle =
			new SampleValueStyle(RectElementAppearance.FilledRectangle);
	private bool m_useScaledSizes = true;
	private float m_symbolEmlargement = 1.0F;
	private SampleValueCollection m_manualSampleValues = new SampleValueCollection();
	private LegendSampleValueModes m_legendSampleValueModes = LegendSampleValueModesExtensions.DefaultMode;
	private PseudoValueLabellingModes m_pseudoValueLabelling;

	protected float m_cgSampleWidthFactor = CustomTagExtensions.DefaultWidthPerHeightFactor;
	private EntryHitInfoManager _hitInfoMgr;

	#endregion

	public MultiLineLegendBuilder() {
	}

	#region Überladungen

	/// <summary>
	/// Gibt an, ob ein bestimmer Typ der LegendenBeschreibung unterstützt wird.
	/// </summary>
	/// <param name="legendDescriptionTypes">
	/// Eine Kombination von <see cref="DescriptionType" />-Elementen. Wenn ein Element übergeben wird, welches
	/// ein anderes überdeckt (z. B. beim <see cref="DescriptionType" />-Element eine DescriptionType_KlassifizierungBeschreibungTyp), wird nur das
	/// spezialisiertere Element berücksichtigt.
	/// </param>
	/// <returns>
	/// <b>true</b>, wenn alle Elemente von <paramref name="legendDescriptionTypes" /> von diesem Legendenbauer unterstützt werden, ansonsten
	/// <b>false</b>.
	/// </returns>
	public override bool IsSupported(DescriptionType legendDescriptionTypes) {
		return true;
	}

	/// <summary>
	/// Wird aufgerufen, wenn die Fonteigenschaften des übergeordneten Elements geändert wurden.
	/// </summary>
	public override void ParentFontChanged() {
		base.ParentFontChanged();

		// This runs only after a size was recorded. Layout-sized samples are rescaled by the ratio
		// of the new size to the old. For example, going from 8 to 10 gives a scale of 1.25, so an
		// extent of 8 by 8 becomes 10 by 10.
		if (_nlfLastFonstSize != null && Legende != null && Legende.Font != null) {
			float scale = Legende.Font.Size / (float)_nlfLastFonstSize;

			foreach (WindowlessComponent child in Legende.Childs) {
				LegendSampleElement control = child as LegendSampleElement;

				if (control != null && control.UseParentFontSize) {
					control.Extent = new SizeF(
							control.Extent.Width * scale,
							control.Extent.Height * scale);
				}
			}
		}

		// The size is recorded after scaling, so the next change scales relative to the current
		// font.
		if (Legende != null && Legende.Font != null) {
			_nlfLastFonstSize = Legende.Font.Size;
		}
	}

	/// <summary>
	/// Wird aufgerufen, wenn die Sortierung geändert wurde.
	/// </summary>
	public override void SortOrderChanged() {
		base.SortOrderChanged();
		// Without a legend there is nothing to rebuild.
		if (Legende == null) {
			return;
		}

		// Sort changes are forwarded so a gradient builder reorders too.
		if (ColorGradientBuilder != null) {
			ColorGradientBuilder.SortOrderChanged();
		}
		RaiseRebuildRequired();
	}

	/// <summary>
	/// Gibt an, ob das Makro <see cref="WellKnownMacroParts.ShowMusterfeld" /> verwendet wird. Die Methode kann von abgeleiteten
	/// Klassen für Zwecke der Optimierung überschrieben werden.
	/// </summary>
	/// <returns>
	/// <b>true</b>, wenn das Makro verwendet wird, ansonsten <b>false</b>.
	/// </returns>
	protected override bool UsesMusterfeldMacro() {
		return true;
	}

	#endregion

	#region Methoden

	/// <summary>
	/// Liefert eine <see cref="ILegendEntryListDescription" />, die die klassifizierten Einträge enthält.
	/// </summary>
	/// <param name="description">
	/// Die Beschreibung, für die eine Klassifizierung geliefert werden soll.
	/// </param>
	/// <returns>
	/// Der Klassifizierung-Eintrag oder <b>null</b>, wenn <paramref name="description" /> keine
	/// sinnvollen Informationen enthält.
	/// </returns>
	protected ILegendEntryListDescription GetEntryList(ILegendDescription description) {
		if (description == null) {
			return null;
		}

		ILegendEntryListDescription entryListDescription = description as ILegendEntryListDescription;

		if (entryListDescription != null) {
			return entryListDescription;
		}

///		Beschreibung besteht nicht aus dem erforderlichen interface, daher
///		wird bei passendem Typ (Klassifizierung|Einfach) ein Konverter verwendet

		DescriptionConverter converter = new DescriptionConverter();
		// The converter uses the formatter only for classification descriptions. Otherwise it gets
		// null.
		converter.Converter = (description as BaseClassificationDescription)?.Formatter;

		// In manual mode the user's values drive the conversion. Otherwise the values of size and
		// gradient descriptions are copied into the manual list so they can be edited later.
		if (LegendSampleValueMode.IsManual()) {
			converter.SampleValues = ManualSampleValues.GetValues();
		} else {
			if ((description is SizeCalculationDescription) || (description is ColorGradientDescription)) {
				converter.SampleValues = ((BaseClassificationDescription)description)
						.GetSampleValues(LegendSampleValueMode);

///				transfer to own list for changing
				ManualSampleValues.SetValues(converter.SampleValues);
				// Existing labels survive. Only invalid ones are replaced with defaults.
				ManualSampleValues.SetDefaultLabels(
						LegendBuilders.SampleValues.SampleValueCollection.SetDefaultLabelsModes
								.ChangeOnlyIfInvalid);
			}
		}

		ILegendEntryListDescription entryList = null;

		// Conversion to a classification is preferred. The simple list is tried only if that
		// yields nothing.
		if (converter.CanConvertTo(description, ClassificationDescription.DescriptionType_ClassificationDescription)) {
			entryList = converter.ConvertTo(description,
					ClassificationDescription.DescriptionType_ClassificationDescription) as ILegendEntryListDescription;
		}

		if (entryList == null && converter.CanConvertTo(description, SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList)) {
			entryList = converter.ConvertTo(description,
					SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList) as ILegendEntryListDescription;
		}

		if (entryList == null) {
			return null;
		}

		// Sample labels replace entry labels only when the entry count equals the sample count, so
		// labels cannot shift onto the wrong entry. Extra entries beyond the labels keep theirs.
		if (PseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions) {
			int? sampleCount = converter.SampleValues?.Cast<object>().Count();

			if (entryList.Entries.Count == (sampleCount ?? 0)) {
				int labelIndex = 0;
				string[] labels = ManualSampleValues.GetLabels().ToArray();

				foreach (LegendListEntry listEntry in entryList.Entries) {
					if (labelIndex < labels.Length) {
						listEntry.Label = labels[labelIndex++];
					}
				}
			}
		}

		return entryList;
	}

	/// <summary>
	/// Aktualisiert die klassifizierungsabhängige Makros abhängig vom Typ von <paramref name="usableKlassifizierung" />.
	/// </summary>
	private void UpdateKlassifizierungDependentParts(ILegendEntryListDescription usableKlassifizierung) {
		// Null leaves the macros unchanged.
		if (usableKlassifizierung == null) {
			return;
		}

		// Any discrete entry switches the class-bound macro to the label macro.
		bool hat_bezeichnungen = !(
				from _e in usableKlassifizierung.Entries
				where _e is DiscreteClassEntry
				select _e).IsEmpty();

		if (hat_bezeichnungen) {
			ClassLabel = ClassLabel.ReplacePart(
					WellKnownMacroParts.ShowKlassengrenzen,
					WellKnownMacroParts.ShowBezeichnungen);
		}
	}

	private DescriptionType GetLastUsedLegendDescriptionType() {
		return _lastUsedLegendDescription?.DescriptionType
					?? LegendEntryList.DescriptionType_LegendEntryList;
	}

	#region Serialisierung

	/// <summary>
	/// Schreibt die Eigenschaften des Elements in einen XML-Schreiber.
	/// </summary>
	/// <param name="writer">Der zu verwendende <see cref="XmlWriter" />.</param>
	public override void WriteXml(XmlWriter writer) {
		LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

		helper.WriteAttributeString("ClassLabel", ClassLabel);
		helper.WriteEnumValue<ShowRestklasseModes>("ShowRestklasseMode", ShowRestklasse);
		helper.WriteAttributeString("ShowNonemptyOnly", ShowNonemptyOnly);
		helper.WriteAttributeString("TextZwischen", TextZwischen);
		helper.WriteAttributeString("TextEmptyBis", TextEmptyBis);
		helper.WriteAttributeString("TextEmptyVon", TextEmptyVon);
		helper.WriteEnumValue<LegendSampleValueModes>("LegendSampleValueMode", LegendSampleValueMode);
		helper.WriteEnumValue<UniformAspectDisplayModes>("UniformAspectDisplayMode", UniformAspectDisplayMode);
		helper.WriteEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling", PseudoValueLabelling);
		helper.WriteAttributeString("UseScaledCombiBoxes", UseScaledSizes);
		helper.WriteAttributeString("SymbolEnlargement", SymbolEnlargement, 1.0f, false);

		// Attributes must be written before the base class writes child elements, because
		// XmlWriter cannot add attributes after content.
		helper.WriteBaseClass(base.WriteXml);

		TraceHelper.Assert(NeutralBrush != null);
		helper.Write("SampleValueStyle", SampleValueStyle);
		helper.Write("NeutralBrush", NeutralBrush);
		helper.Write("ManualSampleValues", ManualSampleValues, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true});

		// The builder element is written only when one exists, and ReadXml treats it as absent
		// otherwise.
		if (ColorGradientBuilder != null) {
			helper.Write("ColorGradientBuilder", ColorGradientBuilder);
		}
	}

	/// <summary>
	/// Liest die Eigenschaften des Elements von einem XML-Reader.
	/// </summary>
	/// <param name="reader">Der zu verwendende <see cref="XmlReader" />.</param>
	public override void ReadXml(XmlReader reader) {
		LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

		ClassLabel = helper.GetAttribute("ClassLabel", ClassLabel);
		FixPrereleaseMacros();
		// The older boolean attribute is read first. The newer enum attribute, when present,
		// overrides it.
		ShowRestklasse = helper.GetAttribute("ShowRestklasse", false) ? ShowRestklasseModes.ShowBefore : ShowRestklasseModes.ShowNone;
		ShowRestklasse = helper.GetEnumValue("ShowRestklasseMode", ShowRestklasse);
		ShowNonemptyOnly = helper.GetAttribute("ShowNonemptyOnly", ShowNonemptyOnly);
		TextZwischen = helper.GetAttribute("TextZwischen", TextZwischen);
		TextEmptyBis = helper.GetAttribute("TextEmptyBis", TextEmptyBis);
		TextEmptyVon = helper.GetAttribute("TextEmptyVon", TextEmptyVon);

		// Files without the mode use the older UsePseudoKlassVal flag. If that is true or missing,
		// classification values are used.
		LegendSampleValueMode = helper.GetEnumValue<LegendSampleValueModes>("LegendSampleValueMode",
				helper.GetAttribute("UsePseudoKlassVal", true) ? LegendSampleValueModes.UseClassificationValues : LegendSampleValueModes.UsePseudoClassifiers);
		// The value 100 marks an absent attribute. A present value overrides the style read below.
		var def = helper.GetEnumValue<RectElementAppearance>("DefRectElementAppearance", (RectElementAppearance)100);

		UniformAspectDisplayMode = helper.GetEnumValue<UniformAspectDisplayModes>("UniformAspectDisplayMode");
		PseudoValueLabelling = helper.GetEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling");
		UseScaledSizes = helper.GetAttribute("UseScaledCombiBoxes", true);
		SymbolEnlargement = helper.GetAttribute("SymbolEnlargement", 1.0f);
		Brush neutralBrush = null;
		// The brush is only available after ReadElements. It is applied afterwards, and the
		// current brush stays when none was stored.
		helper.ReadDelayed("NeutralBrush", af => neutralBrush = af);

		// The sample values are read into the existing collection, so it keeps its identity.
		helper.AddCustomHandler("ManualSampleValues", ManualSampleValues.ReadXml);

		// Child elements, including the base class and the delayed and custom handlers, are
		// processed here. The Read calls below depend on that.
		helper.ReadElements(base.ReadXml);
		SampleValueStyle = (SampleValueStyle)helper.Read("SampleValueStyle", SampleValueStyle);

		if (def != (RectElementAppearance)100) {
			SampleValueStyle = new SampleValueStyle(def);
		}
		/// further configurations on ColorGradientBuilder:
		SetColorGradientBuilder(helper.Read("ColorGradientBuilder", null) as ColorGradientBuilder);

		TraceHelper.Assert(neutralBrush != null);

		if (neutralBrush != null) {
			NeutralBrush = neutralBrush;
		}

		/// old format def of sample values:
		OldStyleSampleValueHandler.HandleOldStyleSampleValues(helper, ManualSampleValues);
	}

	#endregion

	private void FixPrereleaseMacros() {
		if (GlobalConfig.DebugFeatures) {
			string macro = ClassLabel;
		}
	}

	/// <summary>
	/// Formatiert einen Wert unter Verwendung des angegebenen <see cref="TypeConverter" />.
	/// </summary>
	/// <param name="td">
	/// Der zu verwendende Konverter (kann <b>null</b> sein).
	/// </param>
	/// <param name="obj">
	/// Der zu formatierende Wert.
	/// </param>
	/// <returns>
	/// Die Repräsentation der übergebenen Werte als <see cref="String" />.
	/// </returns>
	protected virtual string FormatValue(System.ComponentModel.TypeConverter td, object obj) {
		// A null value gives null, not an empty string.
		if (obj == null) {
			return null;
		}

		// The converter is used only if it can produce strings. Otherwise ToString is used.
		if (td != null && td.CanConvertTo(typeof(string))) {
			return td.ConvertToString(obj);
		}

		return obj.ToString();
	}

	/// <summary>
	/// Aktualisiert die Legende.
	/// </summary>
	public void Refresh() {
		InvalidateChildElements();
	}

	/// <summary>
	/// Adaptiert die FontSize des gegebenen in Abhängigkeit des übergeordneten Elements.
	/// </summary>
	private void AdaptFontSize(TextElement te) {
	}

	/// <summary>
	/// Ermittelt Informationen zur Aktualisierung der <see cref="LegendDescription" />.
	/// </summary>
	/// <param name="descriptionType">
	/// Gibt an, wie die Beschreibung verwendet werden soll (als was die Beschreibung initialisiert werden soll) - wenn die Methode das
	/// InitDefaultsModes.UseLegendDescription überschreibt, muss sie diesen Parameter berücksichtigen.
	/// </param>
	/// <returns>
	/// Eine Kombination von <see cref="LegendDescriptionRequirements" />-Werten.
	/// </returns>
	public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType) {
		LegendDescriptionRequirements reqs = LegendDescriptionRequirements.Normal;

		// Classification colours replace the standard foreground colour.
		if (SampleValueStyle.RectElementAppearance == RectElementAppearance.ClassificationColor) {
			reqs |= LegendDescriptionRequirements.NoStandardForegroundColor;
		}

		bool requireStat = false;

		if (WellKnownMacroPartsExtensions.UsesStatistics(ClassLabel)) {
			requireStat = true;
		}

		if (ShowNonemptyOnly) {
			requireStat = true;
		}

		// Statistic macros and hiding empty classes both need fully initialised raw statistics.
		if (requireStat) {
			reqs |= LegendDescriptionRequirements.FullInitialization | LegendDescriptionRequirements.RawStatistics;
		}

		bool doesSupportUiD = false;

		if (descriptionType == ClassificationDescription.DescriptionType_ClassificationDescription) {
			doesSupportUiD = true;
		}

		if (descriptionType == UniformDescription.DescriptionType_UniformDescriptionDescription) {
			doesSupportUiD = true;
		}

		if (LegendSampleValueMode.IsManual()) {
			doesSupportUiD = true;
		}

		// Uniform initialisation is requested only for classifications, uniform descriptions or
		// manual sample values.
		if (!doesSupportUiD) {
			reqs |= LegendDescriptionRequirements.NoUniformInitialization;
		}

		return reqs;
	}

	protected class BoxDisplayArgs {
		public Brush Brush { get; set; }
		public DisplayDefinitionModes BrushMode { get; set; }
		public float WorldSize { get; set; }
		public DisplayDefinitionModes SizeMode { get; set; }
		public object CustomTag { get; set; }
		public DisplayDefinitionModes CustomTagMode { get; set; }
		public string SampleText { get; set; }
	}

	private BoxDisplayArgs GetBoxDisplayArgs(DisplayProperties wk, DisplayProperties defaults, EditedFeature ef) {
		BoxDisplayArgs args = new BoxDisplayArgs();

		args.Brush = DisplayHelper.GetBrush(wk, defaults, ef, NeutralBrush);
		// A brush equal to the neutral brush counts as coming from the layout, so the sample
		// follows layout colours.
		args.BrushMode = (args.Brush == NeutralBrush)
				? DisplayDefinitionModes.LayoutDefined
				: DisplayDefinitionModes.DescriptionDefined;

		args.CustomTag = DisplayHelper.GetCustomTag(wk, defaults, ef, null);
		args.CustomTagMode = (args.CustomTag != null)
				? DisplayDefinitionModes.DescriptionDefined
				: DisplayDefinitionModes.LayoutDefined;

		// The style is user-editable only when the description gives no custom tag and the layout
		// style is used instead.
		_userCanChangeSampleValueStyle = false;

		if (args.CustomTag == null) {
			args.CustomTag = SampleValueStyle.GetDrawableObject();
			_userCanChangeSampleValueStyle = true;
		}

		bool isScaled = ShouldScalePatternBox(ef);
		SizeDescription size = null;

		if (isScaled) {
			size = DisplayHelper.GetSize(wk, defaults, ef, null, ZoomDependentScaleMode);
		}

		if (size != null) {
			args.WorldSize = size.ToWorldSize(Legende);
			args.SizeMode = DisplayDefinitionModes.DescriptionDefined;
		} else {
			float factor = SamplePainter.GetPreferredHeightPerFontHeight(args.CustomTag) ?? 1.0f;

			// The size in world units is font size × preferred height factor × enlargement. For
			// example, a font of 10, a factor of 1.5 and an enlargement of 1.2 give 18. Without a
			// font, 8 is used.
			args.WorldSize = (Legende?.Font?.Size ?? 8.0f) * factor * SymbolEnlargement;
			args.SizeMode = DisplayDefinitionModes.LayoutDefined;

			// The font size is recorded here so ParentFontChanged can later rescale layout-sized
			// samples.
			_nlfLastFonstSize = Legende?.Font?.Size;   // normally not just after constructed
		}

		return args;
	}

	private bool ShouldScalePatternBox(EditedFeature ef) {
		// A feature that is exactly PatternScales always scales. Combined features scale only
		// while UseScaledSizes is on.
		if (ef == EditedFeature.PatternScales) {
			return true;
		}

		return ((ef & EditedFeature.PatternScales) == EditedFeature.PatternScales) && UseScaledSizes;
	}

	/// <summary>
	/// Setzt die Default-Werte des Legendenelements auf Basis einer <see cref="LegendDescription" />-Implementation.
	/// </summary>
	/// <param name="description">
	/// Die Quelle für die Quelle der zu setzenden Defaults. Diese ist von <see cref="CanAcceptLegendDescription" /> als
	/// verwendbar zu betrachten.
	/// </param>
	/// <param name="mode">
	/// Entscheidet, was diese Methode tun soll (entweder alles tun oder nur die Übergabe der <see cref="LegendDescription" /> vorbereiten).
	/// </param>
	public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode) {
		if (description == null) {
			return;
		}

		InitSortOrderDefaults(description, mode);

		// A label preferred by the description wins. Otherwise the label depends on the
		// description type, and other types keep the current label.
		string label = description.GetPreferredClassLabel();

		if (label != null) {
			ClassLabel = label;
		} else {
			if (description is ClassificationDescription) {
				ClassLabel = WellKnownMacroParts.ShowKlassengrenzenUndBezeichnungen.ToMacro();
			} else if ((description is UniformDescription)
					|| (description is SimpleLegendEntryList)
					|| (description is SizeCalculationDescription)
					|| (description is ColorGradientDescription)
					) {
				ClassLabel = WellKnownMacroParts.ShowSingleLabel.ToMacro();
			}
		}

		EditedFeature editedFeature = (EditedFeature)(description?.GetEditedFeature(EditedFeature.None) ?? 0);

		// Colour maps default to automatic minimum, average and maximum samples.
		if (editedFeature == EditedFeature.ColorMap) {
			LegendSampleValueMode = LegendSampleValueModes.Auto | LegendSampleValueModes.MinAvgMax;
		}

		SampleValueStyle = GetInitialSampleValueStyle(description, editedFeature, SampleValueStyle.RectElementAppearance);
	}

	private static SampleValueStyle GetInitialSampleValueStyle(ILegendDescription description, EditedFeature editedFeature, RectElementAppearance defaultRectElementAppearance) {
		RectElementAppearance appearance = defaultRectElementAppearance;

		// Colour maps default to plain filled rectangles, and everything else defaults to bordered
		// ones, before the description's preference is applied.
		if (editedFeature == EditedFeature.ColorMap) {
			appearance = RectElementAppearance.FilledRectangle;
		} else {
			appearance = RectElementAppearance.FilledWithBorder;
		}

		appearance = description.GetPreferredRectElementAppearance(appearance);

		string symbol = description.GetPreferredImage();

		// An image is used only when a symbol path is configured and the image loads. Otherwise
		// the shape appearance is used.
		if (symbol != null && GarlaRio.CommonPaths.SymbolPath != null) {
			TransparentImage img = new TransparentImage();

			img.FileName = symbol;
			img.ColorizeMode = ColorizeMode.Full;

			if (img.GetImage != null) {
				/// Eintrag existiert im Symbol-Pfad

				return new SampleValueStyle(img);
			}
		}

		return new SampleValueStyle(appearance);
	}

	/// <summary>
	/// Kennzeichnet, dass die Legende neu initialisiert wird (und damit noch leer ist.
	/// </summary>
	protected override void InitializeLegend() {
		base.InitializeLegend();
		if (Legende == null) {
			return;
		}

		Legende.Columns.Clear();
		Legende.Rows.Clear();
	}

	/// <summary>
	/// Gibt die Beschreibungsversion zurück, deren <see cref="ILegendListEntry.Display" />-Wert als Wert für Elemente verwendet werden soll, deren
	/// <see cref="ILegendListEntry.Display" />-Wert undefiniert ist.
	/// </summary>
	/// <param name="originalDescription">
	/// Die Ausgangsbeschreibung.
	/// </param>
	/// <returns>
	/// Entweder der Wert von <paramref name="originalDescription" /> oder eine neue Instanz mit speziellem Verhalten.
	/// </returns>
	protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription) {
		// Gradients are passed through untransformed, because the gradient builder handles them.
		if (originalDescription is ColorGradientDescription) {
			return originalDescription;
		}

		var transDescription = GetEntryList(originalDescription);
		if (transDescription == null) {
			return null;
		}

		EditedFeature editedFeature = (EditedFeature)(originalDescription?.GetEditedFeature(EditedFeature.ColorMap) ?? EditedFeature.ColorMap);
		IDefaultDisplaySettings defaults = originalDescription as IDefaultDisplaySettings;
		object defaultCustomTag = SampleValueStyle.GetDrawableObject();
		bool useDisplayDefaults = UniformAspectDisplayMode == UniformAspectDisplayModes.UseAnalysisSettingIfUniform;

		if (transDescription is ClassificationDescription) {
			var transKlassifizierung = (ClassificationDescription)transDescription;

			// The unclassified entry is transformed with the Restklasse macros, separately from
			// the regular entries.
			TransformListEntry(transKlassifizierung.UnclassifiedEntry,
					originalDescription, editedFeature, defaultCustomTag, true,
					useDisplayDefaults);
		}

		foreach (ILegendListEntry entry in transDescription.Entries) {
			TransformListEntry(entry,
					originalDescription, editedFeature, defaultCustomTag, false,
					useDisplayDefaults);
		}

		return transDescription;
	}

	private void TransformListEntry(ILegendListEntry entry, ILegendDescription originalDescription, EditedFeature editedFeature,
			object defaultCustomTag, bool isRestklasse, bool useDisplayDefaults) {
		bool isScaled = !ShouldScalePatternBox(
				originalDescription.GetEditedFeature(EditedFeature.None));

/// insert transformed columns to entry via extended settings

		TransformedDescriptionHelper.AppendExpandedMacrosAsExtendedProperty(entry,
				InternalGetWerteklasseEntryContextProvider(originalDescription, entry),
				isRestklasse ? ClassLabelRestklasse : ClassLabel,
				"ColumnDefinition");

		AnalysisTransformedDescriptionHelper.AppendFormattingsAsExtendedProperties(entry,
				originalDescription.GetTypeConverter());

		AnalysisTransformedDescriptionHelper.SetUsedDisplayAsDisplay(entry,
				originalDescription, editedFeature, NeutralBrush,
				defaultCustomTag,
				useDisplayDefaults,
				isScaled);
	}

	/// <summary>
	/// Ruft die Makros ab, die für die Beschriftung in der Legende verwendet werden.
	/// </summary>
	[CategoryResAttribute("BestandteileDerLegende")]
						[TypeConverter(typeof(MultiColumnLegendRowConverter))]
						[ScriptingContextProviderProperty("WerteklasseScriptingContextProvider")]
						[System.ComponentModel.Editor(typeof(MultiColumnLegendRowEditor), typeof(LTTypeEditor))]
						[LTPropertyResAttribute("Beschriftung")]
						[DataMember(Name = "ColumnDefinition")]
	public string ClassLabel {
		get {
			return m_classLabel;
		}
		// Setting an equal value raises no events and does not invalidate.
		set {
			if (m_classLabel == value) {
				return;
			}

			RaisePropertyChanging("ClassLabel");
			m_classLabel = value;
			RaisePropertyChanged("ClassLabel");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft die Makros ab, die für die Beschriftung der Restklasse verwendet werden.
	/// </summary>
	[DataMember(Name = "RemainingClassLabel")]
	public string ClassLabelRestklasse => ClassLabel.ChangeMacroForRestklasse();

	/// <summary>
	/// gibt an, ob Beispielwerte möglich sind
	/// </summary>
	private bool ConditionShowBeispielwerte =>
			GetLastUsedLegendDescriptionType()
			== SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription;

	/// <summary>
	/// Ruft ab, ob die Restklasse in der Legende angezeigt werden soll.
	/// </summary>
	[CategoryResAttribute("BestandteileDerLegende")]
							[TypeConverter(typeof(ShowRestklasseModesConverter))]
							[LTPropertyResAttribute("AnzeigeNichtKlassifizierte", Condition = "WerteklassenOpsSinnvoll")]
							[DataMember(Name = "ShowRemainingClass")]
	public ShowRestklasseModes ShowRestklasse {
		get {
			return m_showRestklasseMode;
		}
		set {
			if (m_showRestklasseMode == value) {
				return;
			}

			RaisePropertyChanging("ShowRestklasse");
			m_showRestklasseMode = value;
			RaisePropertyChanged("ShowRestklasse");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft ab, ob nur mindestens einmal verwendete Werteklassen angezeigt werden sollen.
	/// </summary>
	[CategoryResAttribute("BestandteileDerLegende")]
							[TypeConverter(typeof(BoolDefaultTypeConverter))]
							[LTPropertyResAttribute("NurBesetzteKlassen", Condition = "WerteklassenOpsSinnvoll")]
							[DataMember(Name = "ShowNonemptyOnly")]
	public bool ShowNonemptyOnly {
		get {
			return m_bShowNonemptyOnly;
		}
		set {
			if (m_bShowNonemptyOnly == value) {
				return;
			}

			RaisePropertyChanging("ShowNonemptyOnly");
			m_bShowNonemptyOnly = value;
			RaisePropertyChanged("ShowNonemptyOnly");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft den Text ab, der in der Legende zwischen der oberen und unteren Grenze einer Werteklasse verwendet wird.
	/// </summary>
	[CategoryResAttribute("Platzhalter")]
	[LTPropertyResAttribute("Zwischentext", Condition = "WerteklassenOpsSinnvoll")]
	[DataMember(Name = "TextBetween")]
	public string TextZwischen {
		get {
			return m_strZwischen;
		}
		set {
			if (object.Equals(TextZwischen, value)) {
				return;
			}

			RaisePropertyChanging("TextZwischen");
			m_strZwischen = value;
			RaisePropertyChanged("TextZwischen");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft den Text ab, der anstelle eines fehlenden unteren Grenzwerts in der Legende verwendet wird.
	/// </summary>
	[CategoryResAttribute("Platzhalter")]
	[LTPropertyResAttribute("UntenOffen", Condition = "WerteklassenOpsSinnvoll")]
	[DataMember(Name = "TextFrom")]
	public string TextEmptyVon {
		get {
			return m_strEmptyVon;
		}
		set {
			if (object.Equals(TextEmptyVon, value)) {
				return;
			}

			RaisePropertyChanging("TextEmptyVon");
			m_strEmptyVon = value;
			RaisePropertyChanged("TextEmptyVon");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft den Text ab, der anstelle eines fehlenden oberen Grenzwerts in der Legende verwendet wird.
	/// </summary>
	[CategoryResAttribute("Platzhalter")]
	[LTPropertyResAttribute("ObenOffen", Condition = "WerteklassenOpsSinnvoll")]
	[DataMember(Name = "TextTo")]
	public string TextEmptyBis {
		get {
			return m_strEmptyBis;
		}
		set {
			if (object.Equals(TextEmptyBis, value)) {
				return;
			}

			RaisePropertyChanging("TextEmptyBis");
			m_strEmptyBis = value;
			RaisePropertyChanged("TextEmptyBis");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Gibt an, ob die Definition eines UniformAspectDisplayModes-Modes unterstützt wird. Wenn nicht,
	/// kann die Setter-Methode von <see cref="UniformAspectDisplayMode" /> mit Ausnahmen umgehen und auch
	/// <see cref="InitDefaults" /> sollte dieses Verhalten nicht verändern.
	/// </summary>
	/// <param name="mode">
	/// Der zu prüfende Modus.
	/// </param>
	public virtual bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode) {
		return true;
	}

	/// <summary>
	/// Ruft die Einstellung zur Verwendung der Original-Darstellung ab.
	/// </summary>
	[CategoryResAttribute("Darstellung")]
						[LTPropertyResAttribute("OriginaldarstellungVerwenden")]
	public UniformAspectDisplayModes UniformAspectDisplayMode {
		get {
			return uniformAspectDisplayMode;
		}
		set {
			if (object.Equals(UniformAspectDisplayMode, value)) {
				return;
			}

			if (!IsUniformAspectDisplayModeSupported(value)) {
				// An unsupported mode is ignored and the old value is kept.
				TraceHelper.Assert(false, "Versuch, einen nicht unterstützten UniformAspectDisplayMode zu verwenden", false);
				return;
			}

			RaisePropertyChanging("UniformAspectDisplayMode");
			uniformAspectDisplayMode = value;
			RaisePropertyChanged("UniformAspectDisplayMode");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// ruft die neutrale kolorierung fuer Legenden ab oder legt diese fest
	/// </summary>
	[CategoryResAttribute("Darstellung")]
	[LTPropertyResAttribute("Symbolfuellung")]
	[Editor(typeof(BrushEditor), typeof(LTTypeEditor))]
	[TypeConverter(typeof(BrushRGBTypeConverter))]
	public Brush NeutralBrush {
		get {
			return m_neutralBrush;
		}
		set {
			// Null is rejected, because samples and persistence rely on a brush.
			if (value == null) {
				throw new ArgumentNullException("NeutralBrush");
			}

			if (object.Equals(NeutralBrush, value)) {
				return;
			}

			RaisePropertyChanging("NeutralBrush");
			m_neutralBrush = value;
			RaisePropertyChanged("NeutralBrush");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Gets a value indicating whether the user can change the <see cref="SampleValueStyle" />. This is always true, except when the current
	/// classification explicitely specifies a geometry to use.
	/// </summary>
	public virtual bool UserCanChangeSampleValueStyle =>
			_userCanChangeSampleValueStyle;

	/// <summary>
	/// Ruft die Geometrie ab, die verwendet wird, um die einzelnen Regionen zu zeichnen bzw. legt sie fest.
	/// </summary>
	[CategoryResAttribute("Darstellung")]
	[LTPropertyResAttribute("Form",
		Condition = "UserCanChangeSampleValueStyle")]
	[DataMember(Name = "ColorDisplayGeometry")]
	public virtual SampleValueStyle SampleValueStyle {
		get {
			return m_sampleValueStyle;
		}
		// Unlike most setters here, this requests a full rebuild, because the style changes which
		// drawable the sample cells receive.
		set {
			if (object.Equals(SampleValueStyle, value)) {
				return;
			}

			if (value == null) {
				throw new ArgumentNullException();
			}

			RaisePropertyChanging("SampleValueStyle");
			m_sampleValueStyle = value;
			RaisePropertyChanged("SampleValueStyle");

			RaiseRebuildRequired();
		}
	}

	/// <summary>
	/// Ruft einen Wert ab, der angibt, ob zoomabhängige Größenangaben verwendet werden sollen, bzw. legt ihn fest.
	/// </summary>
	public virtual bool UseScaledSizes {
		get {
			return m_useScaledSizes;
		}
		set {
			if (object.Equals(UseScaledSizes, value)) {
				return;
			}

			RaisePropertyChanging("UseScaledSizes");
			m_useScaledSizes = value;
			RaisePropertyChanged("UseScaledSizes");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ruft die prozentuale Vergrößerung/Verkleinerung von Signaturen ab bzw. legt sie fest.
	/// </summary>
	[CategoryResAttribute("Darstellung")]
	[DataMember(Name = "PatternEnlargement")]
	[LTPropertyResAttribute("Mustergroesse")]
	public float SymbolEnlargement {
		get {
			return m_symbolEmlargement;
		}
		set {
			if (object.Equals(SymbolEnlargement, value)) {
				return;
			}

			RaisePropertyChanging("SymbolEnlargement");
			m_symbolEmlargement = value;
			RaisePropertyChanged("SymbolEnlargement");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Gibt eine SampleValueCollection zurück ab, die die im Editor bearbeiteten Sample-Values enthält.
	/// </summary>
	[CategoryResAttribute("Inhalt")]
						[LTPropertyResAttribute("Werte", Condition = "Stetig")]
						[TypeConverter(typeof(SampleValueCollectionTypeConverter))]
						[System.ComponentModel.Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
	public SampleValueCollection ManualSampleValues {
		get {
			return m_manualSampleValues;
		}
		set {
			if (m_manualSampleValues == value) {
				return;
			}

			RaisePropertyChanging("ManualSampleValues");
			m_manualSampleValues = value;
			RaisePropertyChanged("ManualSampleValues");

			// With a gradient builder a full rebuild is needed so the new values reach it.
			// Otherwise invalidating is enough.
			if (ColorGradientBuilder != null) {
				RaiseRebuildRequired();
			} else {
				InvalidateChildElements();
			}
		}
	}

	/// <summary>
	/// Ruft den Modus ab, nach dem die Beispielwerte ermittelt werden, bzw. legt ihn fest.
	/// </summary>
	[CategoryResAttribute("Inhalt")]
						[LTPropertyResAttribute("Beispielwerte", Condition = "Stetig")]
						[TypeConverter(typeof(LegendSampleValueModesReadOnlyConverter))]
						[System.ComponentModel.Editor(typeof(LegendSampleValueModesEditor), typeof(LTTypeEditor))]
						[RefreshProperties(RefreshProperties.All)]
						[DataMember(Name = "LegendSampleValueMode")]
	public LegendSampleValueModes LegendSampleValueMode {
		get {
			return m_legendSampleValueModes;
		}
		set {
			if (m_legendSampleValueModes == value) {
				return;
			}

			RaisePropertyChanging("LegendSampleValueMode");
			m_legendSampleValueModes = value;
			RaisePropertyChanged("LegendSampleValueMode");

			InvalidateChildElements();
		}
	}

	/// <summary>
	/// Ermittelt, ob PseudoVals einen Effekt haben können, wenn z.B. eine Diskretvorgabe für
	/// eine stetige Legende vorliegt oder eine stetige Vorgabe für eine diskrete Klassifizierung.
	/// </summary>
	public bool PseudoValsHaveEffect(ILegendDescription ld) =>
			ld.IsStetig()
			&& LegendSampleValueMode.IsManual();

	[CategoryResAttribute("Inhalt")]
						[LTPropertyResAttribute("PseudoValueLabelling", Condition = "Stetig")]
						[TypeConverter(typeof(PseudoValueLabellingModesConverter))]
						[RefreshProperties(RefreshProperties.All)]
						[DataMember(Name = "SampleValueLabellingMode")]
	public PseudoValueLabellingModes PseudoValueLabelling {
		get {
			return m_pseudoValueLabelling;
		}
		set {
			if (PseudoValueLabelling == value) {
				return;
			}

			RaisePropertyChanging("PseudoValueLabelling");
			m_pseudoValueLabelling = value;
			RaisePropertyChanged("PseudoValueLabelling");
			// Refresh invalidates the child elements, like the other setters.
			Refresh();
		}
	}

	#endregion

	/// <summary>
	/// Befüllt die erzeugte Legende.
	/// </summary>
	/// <param name="description">
	/// Definiert, welche Eigenschaften der Klassifizierung die Rebuild-Operation verwenden soll.
	/// </param>
	public override void Rebuild(ILegendDescription description) {
		// Hit info is cleared before any early return, so stale rows from a previous build are
		// never reported.
		EntryHitInfoManager.Clear();

		if (Legende == null) {
			return;
		}

		if (description == null) {
			throw new ArgumentNullException("description");
		}

		// A legend without columns has not been initialized yet. InitializeLegend clears rows and
		// columns before filling starts.
		if (Legende.Columns.Count == 0) {
			InitializeLegend();
		}

		// This is stored before any delegation so ConditionShowBeispielwerte reflects the latest
		// description even for colour gradients.
		_lastUsedLegendDescription = description;

		// When the gradient builder takes over, it fills the legend itself and nothing below runs.
		if (DelegateRebuildToColorGradientBuilder(description)) {
			return;
		}

		// This is reset to the default for every build. Only a ClassificationDescription below
		// replaces it with a width factor specific to its tag type.
		m_cgSampleWidthFactor = CustomTagExtensions.DefaultWidthPerHeightFactor;

		// 1. get useful entry list from description

		ILegendEntryListDescription usableKlassifizierung = GetEntryList(description);

		// Without a usable entry list nothing is built. An error text is inserted only if one has
		// been set.
		if ((usableKlassifizierung == null) || (Legende == null)) {
			if (!String.IsNullOrEmpty(ErrorText)) {
				InsertError();
			}

			return;
		}
		// This may rewrite ClassLabel, so it must run before the columns are split from
		// ClassLabel.
		UpdateKlassifizierungDependentParts(usableKlassifizierung);

		// 2. prepare

		bool isDiskret = usableKlassifizierung.IsDiskret();

		// falls stetig mit benutzerdefinierten Werten berechnet wurde und dieser
		// Editor aktuell nicht die Werte enthält, die das Description-Objekt
		// verwendet, TextFormatter, usw holen
		TypeConverter formatter = description.GetTypeConverter();

		// The manual values use the description's formatter, so edited values display like the
		// description's own values.
		ManualSampleValues.ValuesConverter = formatter;

		IDefaultDisplaySettings defaults = null;

		// Analysis defaults are only consulted in this mode. Otherwise defaults stays null and
		// each entry's own display is used.
		if (UniformAspectDisplayMode == UniformAspectDisplayModes.UseAnalysisSettingIfUniform) {
			defaults = description as IDefaultDisplaySettings;
		}

		object defaultCustomTag = null;

			// The fill is bracketed as one component action when the host supports it. A host that
			// does not support it gets no bracketing.
			IInteractiveWindowlessHost iwh = Legende.Control as IInteractiveWindowlessHost;

			if (iwh != null) {
				iwh.BeginComponentAction("$InsertChildElements: Füllen der Legende");
			}

		Legende.BeginInit();

		try {
			Legende.Rows.Clear();

			// The number of macro columns in ClassLabel fixes the grid's column count. The
			// Restklasse variant must split into the same number of columns.
			string[] tableCols = ColumnSplitter.SplitToColumns(ClassLabel).ToArray();
			Legende.EnsureColumnCount(tableCols.Length);
			string[] tableColsRestklasse = ColumnSplitter.SplitToColumns(ClassLabelRestklasse).ToArray();

			TraceHelper.Assert(tableCols.Length == tableColsRestklasse.Length);

			var textAlignment = usableKlassifizierung.GetTextAlignment();
			// This upper bound excludes the unclassified entry unless ShowAfter raises it below.
			int oi_unklAnz = usableKlassifizierung.Entries.Count;
			int index = 0;
			LegendListEntry unklEntry = null;

			if (description is ClassificationDescription) {
				var transKlassifizierung = description as ClassificationDescription;

				unklEntry = transKlassifizierung?.UnclassifiedEntry;

				if (unklEntry != null) {
					// Raising the upper bound by one makes the last iteration land past Entries,
					// which selects the unclassified entry.
					if (ShowRestklasse == ShowRestklasseModes.ShowAfter) {
						oi_unklAnz++;
					}
					// Starting at -1 makes the first iteration land before Entries, which selects
					// the unclassified entry.
					if (ShowRestklasse == ShowRestklasseModes.ShowBefore) {
						index--;
					}
				}

				m_cgSampleWidthFactor = CustomTagExtensions.GetSampleWidthPerHeightFactor(transKlassifizierung.CustomTagType);

				if (transKlassifizierung.CustomTagType != null) {
					KlassifizierungDefaults.Current.CustomDefaults.TryGetValue(
							transKlassifizierung.CustomTagType, out defaultCustomTag);
				}
			}

			EditedFeature editedFeature = (EditedFeature)(description?.GetEditedFeature(EditedFeature.ColorMap) ?? EditedFeature.ColorMap);

			bool[] cols_required = new bool[tableCols.Length];
			int visibleCount = 0;

			// Rows are walked from index up to oi_unklAnz. Positions inside Entries take that
			// entry, and any position outside it takes the unclassified entry. With 5 entries,
			// ShowBefore runs ival from -1 to 4 (6 rows, unclassified first). ShowAfter runs it
			// from 0 to 5 (unclassified last). ShowNone runs it from 0 to 4.
			for (int ival = index; ival < oi_unklAnz; ival++) {
				ILegendListEntry _entry;

				if (ival >= 0 && ival < usableKlassifizierung.Entries.Count) {
					_entry = usableKlassifizierung.Entries[ival];
				} else {
					_entry = unklEntry;
				}

				var entry = _entry as LegendListEntry;
				// This compares references. It identifies the unclassified row, which uses the
				// Restklasse column macros and may span columns.
				bool is_rest_entry = _entry == unklEntry;

				GridRow row;

				row = new GridRow();
				// The row height follows the font size so rows scale with the legend font.
				row.PreferredHeight = Legende.Font.Size;
				row.VerticalAlign = GridCellAlignment.Center;
				Legende.Rows.Add(row);

				string[] columns = is_rest_entry ? tableColsRestklasse : tableCols;

				// Column spanning applies only to the unclassified row, and only when its macros
				// really differ from the normal ones. Otherwise all rows keep the same cell
				// layout.
				bool appliqueOnlyIfNecessary = is_rest_entry && (ClassLabel != ClassLabelRestklasse);

				for (int col_ix = 0;  col_ix < columns.Length;  ++col_ix) {
					if ((col_ix >= Legende.Columns.Count) || (Legende.Columns[col_ix] == null)) {
						throw new InvalidOperationException();
					}

					GridColumn col = Legende.Columns[col_ix];

					// An entry that is not a LegendListEntry leaves its cells empty.
					if (entry == null) {
						Legende.ClearChild(col_ix, row.Index);
						continue;
					}

					string macroText = columns[col_ix];

					// The cell still receives content so the grid stays rectangular. The spanning
					// cell to its left covers it visually.
					if (ColSpanSupport.IsHiddenBySpan(macroText)) {
						// weil der Wert überdeckt wird, hier "irgendwas" eintragen ...
						macroText = " ";
					}

					// Grid cells are reused across rebuilds, so a span from an earlier build must
					// be reset before new content is placed.
					ResetColSpan(col_ix, row.Index);

					if (macroText.IsFarbmusterfeld()) {
						// The sample column width is the font size times the width factor. For
						// example, a font of 10 with factor 1.5 gives 15.
						col.PreferredWidth = Legende.Font.Size * m_cgSampleWidthFactor;
						col.HorizontalAlign = GridCellAlignment.Center;
						cols_required[col_ix] = true;

						BoxDisplayArgs args =
								entry == null ? null : GetBoxDisplayArgs(entry.Display, defaults?.DisplayDefaults, editedFeature);

						// The sample text comes only from ClassEntry instances. Other entries
						// leave it null.
						args.SampleText = (_entry as ClassEntry)?.SampleText;
						InsertCombiBox(col_ix, row.Index, args);
						continue;
					}

					var context = InternalGetWerteklasseEntryContextProvider(description, entry);
					bool hasContent = false;

					InsertTextBox(col_ix, row.Index, macroText, context, out hasContent);
					// The alignment is derived from macro names in the column text, not from the
					// expanded values.
					col.HorizontalAlign = HackGetColumnAlignment(macroText, textAlignment, col.HorizontalAlign);
					cols_required[col_ix] = cols_required[col_ix] || hasContent;

					if (appliqueOnlyIfNecessary && !String.IsNullOrWhiteSpace(macroText)) {
						ApplyColSpan(col_ix, row.Index, columns);
					}
				}

				// Statistics are available ...
				Statistics stat = (_entry as ClassEntry)?.Statistics;

				if (stat != null) {
					// A row is hidden only when the classification is discrete, ShowNonemptyOnly
					// is on and the entry has zero hits. Entries without statistics always stay
					// visible.
					row.Visible = !isDiskret || !m_bShowNonemptyOnly || (stat.HitCount > 0);
				}

				// Only visible rows are registered for hit testing, so hidden rows never report
				// hits.
				if (row.Visible) {
					visibleCount++;

					EntryHitInfoManager.Add(row, new LegendBuilderHitInfo(usableKlassifizierung, _entry));
				}

				// The limit counts visible rows only. Hidden rows are still added but do not use
				// up the quota. With a maximum of 10, the loop stops after the 10th visible row.
				if (visibleCount >= GetMaxVisibleRows()) {
					break;
				}
			}

			// A column is shown only if at least one row put a sample box or non-empty text into
			// it. Columns whose macros expand to nothing for every row are hidden.
			for (int c = 0;  c < tableCols.Length;  ++c) {
				if ((c >= Legende.Columns.Count) || (Legende.Columns[c] == null)) {
					throw new InvalidOperationException();
				}

				Legende.Columns[c].Visible = cols_required[c];
			}
		} finally {
			// EndInit and EndComponentAction run even if building throws, so the Begin/End pairs
			// started above always balance.
			Legende.EndInit();

			if (iwh != null) {
				iwh.EndComponentAction();
			}
		}

		/// Rebuild can be complete
		SetChildElementsValid();

		// weitere Platzeinsparungen versuchen: Grid neu generieren
		Legende?.Rebuild();
	}

	private void ResetColSpan(int col, int row) {
		GridCell cell = Legende?.GetChild(col, row);

		if (cell == null) {
			return;
		}

		cell.ColSpan = 1;
		cell.RowSpan = 1;
	}

	private void ApplyColSpan(int col, int row, IEnumerable<string> scriptCols) {
		GridCell cell = Legende.GetChild(col, row);

		if (cell == null) {
			return;
		}

		// The span is computed from the macro columns starting at this one, so trailing columns
		// that are hidden by span fold into this cell.
		cell.ColSpan = scriptCols.Skip(col).GetColSpan();

		// Spanned text is left-aligned so it reads from the cell start across the merged width.
		if (cell.ColSpan > 1) {
			var te = cell.Content as TextElement;

			if (te != null) {
				cell.HorizontalAlign = GridCellAlignment.Left;
				te.HorizontalAlignment = StringAlignment.Near;
			}
		}
	}

	private GridCellAlignment HackGetColumnAlignment(string macroText, GridCellAlignment dataTypeAlignment,
			GridCellAlignment defaultAlignment) {
		// An empty macro keeps the column's current alignment.
		if (string.IsNullOrEmpty(macroText)) {
			return defaultAlignment;
		}

		// Bound columns use the alignment of the classified data type. Count and sum columns align
		// right, and all other columns align left.
		if (macroText.Contains("FromText") || macroText.Contains("VonText")) {
			return dataTypeAlignment;
		}

		if (macroText.Contains("ToText") || macroText.Contains("BisText")) {
			return dataTypeAlignment;
		}

		if (macroText.Contains("Anzahl") || macroText.Contains("Count")) {
			return GridCellAlignment.Right;
		}

		if (macroText.Contains("Sum") || macroText.Contains("Summe")) {
			return GridCellAlignment.Right;
		}

		if (macroText.Contains("SumPercental") || macroText.Contains("SummeProzentual")) {
			return GridCellAlignment.Right;
		}

		return GridCellAlignment.Left;
	}

	private object ModifyCustomTag(object customTag, string sampleText) {
		// replace by object that describes how to generate text under usage of given object

		if (customTag is SizelessFont) {
			return new SampleText(sampleText, (SizelessFont)customTag);
		}

		// The classification colour appearance is replaced by sample text in the legend font so
		// the drawn object has a non-empty bounding rectangle.
		if (customTag is RectElementAppearance && (RectElementAppearance)customTag == RectElementAppearance.ClassificationColor) {
			// to prevent boundig rect of text to be empty
			return new SampleText(sampleText, new SizelessFont(Legende.Font));
		}

		// Any other tag is drawn as given.
		return customTag;
	}

	/// <summary>
	/// Fügt eine vorkonfigurierte <see cref="LegendSampleElement" />-Instanz ein.
	/// </summary>
	protected virtual void InsertCombiBox(int spalte, int zeile, BoxDisplayArgs args) {
		/// to ensure initial call to DefaultInitialization() (which is neccessary to ensure the
		/// widget is serializeable as an single resouce by design: may be reausable by some layouts, but no need to instantiate new instances for every new layout
		/// this should be improved in factory or 'serialization-support' layer
		SamplePainterImplementations.Register();

		bool isnew;
		// This reuses the existing element in the cell when there is one. isnew reports whether it
		// was created.
		LegendSampleElement cube = Legende.GetSubItem<LegendSampleElement>(spalte, zeile, out isnew);

		cube.Brush = args.Brush;
		cube.DrawableObject = ModifyCustomTag(args.CustomTag, args.SampleText);

		// The drawn extent is square with the computed world size, independent of the preferred
		// cell size.
		cube.Extent = new SizeF(args.WorldSize, args.WorldSize);
		// The preferred cell size is 1.5 font heights wide and one high. For example, a font of 8
		// gives 12 by 8.
		cube.PreferredSize = new SizeF(Legende.Font.Size * 1.5f, Legende.Font.Size);

		// Only boxes sized by the layout follow later font changes. See ParentFontChanged.
		cube.UseParentFontSize = (args.SizeMode == DisplayDefinitionModes.LayoutDefined);

		// The border is set only on creation, so a border changed on a reused element is kept.
		if (isnew) {
			cube.Border = Legende.InnerBorders;
		}

		Legende.SetChild(spalte, zeile, cube);
	}

	/// <summary>
	/// Fügt Text als Twipsaktiven Inhalt ein.
	/// </summary>
	/// <param name="spalte">
	/// Number is column.
	/// </param>
	/// <param name="zeile">
	/// Number is row.
	/// </param>
	/// <param name="bda">
	/// The bda.
	/// </param>
	protected virtual void InsertTextSampleElement(int spalte, int zeile, BoxDisplayArgs bda, string sampleText) {
		bool isnew;
		SampleTextElement te = Legende.GetSubItem<SampleTextElement>(spalte, zeile, out isnew);

		te.EmptyStringSizing = TextElement.EmptyStringSizingModes.Twips;

		SizelessFont font = bda.CustomTag as SizelessFont;

		te.UseParentFontFace = false;

		// Without a font tag, the legend font face is used and kept tied to the parent.
		if (font == null) {
			font = new SizelessFont(Legende.Font);
			te.UseParentFontFace = true;
		}

		float worldSize = bda.WorldSize;

		// A non-positive size removes the cell's content instead of creating a font of that size.
		if (worldSize <= 0) {
			Legende.ClearChild(spalte, zeile);
			return;
		}

		te.UseParentFontSize = (bda.SizeMode == DisplayDefinitionModes.LayoutDefined);
		te.Font = font.CreateFont(worldSize, GraphicsUnit.World);
		te.TextBrush = bda.Brush?.CloneTyped();
		te.UseParentFontColor = (bda.BrushMode == DisplayDefinitionModes.LayoutDefined);

		// An empty sample text falls back to the font's name, so the cell shows something.
		if (String.IsNullOrEmpty(sampleText)) {
			sampleText = font.FontName;
		}
		te.Text = sampleText;

		Legende.SetChild(spalte, zeile, te);
	}

	private void InsertTextBox(int spalte, int zeile, string s, IScriptingContextProvider werteklasseScriptingProvider, out bool hasContent) {
		bool isnew;
		FixedTextElement te = Legende.GetSubItem<FixedTextElement>(spalte, zeile, out isnew);

		te.Text = s;
		te.ScriptingContextProvider = werteklasseScriptingProvider;
		te.EmptyStringSizing = TextElement.EmptyStringSizingModes.Twips;
		te.TextScaleMode = TextScaleMode.WorldSize;
		te.HorizontalAlignment = StringAlignment.Near;
		te.Font = Legende.Font;

		Legende.SetChild(spalte, zeile, te);

		// The reported content is the displayed text after macro expansion, not the raw macro.
		hasContent = !string.IsNullOrEmpty(te.GetDisplayText());
	}

	/// <summary>
	/// Ermittelt die Größe eines Farbmusters ausgehend von den Default-Angaben von Klassifizierung und der maximalen Breite,
	/// die das Farbmuster annehmen soll. Zurückgegeben wird ein Vorschlag der Größe des Musters.
	/// </summary>
	/// <param name="tag">
	/// Die CustomTag-Eigenschaft der Klassifizierung oder <b>null</b>;
	/// </param>
	/// <param name="f">
	/// Die maximale Höhe des Symbols.
	/// </param>
	/// <returns>
	/// Ein Vorschlag der Größe des Symbols.
	/// </returns>
	protected SizeF GetBoxSizeForTag(object tag, float f) {
		TransparentImage img = tag as TransparentImage;

		if (img != null) {
			// Images keep their aspect ratio within an f by f square.
			return img.GetAdaptedSize(new SizeF(f, f));
		}

		if (tag is EditableLineStyle) {
			// Line styles get a box four font heights wide, converted with the legend's
			// cm-per-coordinate metric, and f high.
			return new SizeF(Legende.Font.Size * 4.0f * WindowlessComponents.LayoutMetricHelper.GetCmPerCoord(Legende), f);
		}

		return new SizeF(f, f);
	}

#region Fehlermeldungen

	protected override void InsertError() {
		// Errors are shown in a single justified column.
		Legende.EnsureColumnCount(1);
		Legende.Columns[0].HorizontalAlign = GridCellAlignment.Justify;
		base.InsertError();
	}

	protected virtual int GetMaxVisibleRows() {
		// The row limit comes from the global classification defaults. Derived classes may lower
		// or raise it.
		return KlassifizierungDefaults.Current.MaxKlassen;
	}

#endregion

		private EntryHitInfoManager EntryHitInfoManager {
			get {
				// This is created lazily, so the first Rebuild can clear it without a separate
				// set-up step.
				if (_hitInfoMgr == null) {
					_hitInfoMgr = new EntryHitInfoManager();
				}
				return _hitInfoMgr;
			}
		}

#region ILegendEntryHitInfo-Member

		public LegendBuilderHitInfo GetHitInfosForPoint(PointF pt) {
			// While a gradient builder exists, hit tests and highlight regions come from it,
			// because it built the grid.
			if (ColorGradientBuilder != null) {
				return ((ILegendEntryHitInfo)ColorGradientBuilder).GetHitInfosForPoint(pt);
			}
			return EntryHitInfoManager.GetHitInfo(pt);
		}

		IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions() {
			if (ColorGradientBuilder != null) {
				return ((IHighlightableRegions)ColorGradientBuilder).GetHighlightableRegions();
			}
			return ((IHighlightableRegions)EntryHitInfoManager).GetHighlightableRegions();
		}
#endregion ILegendEntryHitInfo-Member

		/// <summary>
		/// Delegate to Generation of Legend-Grid to ColorGradientBuilder
		/// </summary>
		public ColorGradientBuilder ColorGradientBuilder { get; set; }

		/// <summary>
		/// Ruft ab, ob Farbverläufe durch den <see cref="ColorGradientBuilder" /> erzeugt werden, bzw. legt dies fest.
		/// </summary>
		public bool UseColorGradientBuilder { get; set; }

		private void SetColorGradientBuilder(ColorGradientBuilder colorGradientBuilder) {
			ColorGradientBuilder = colorGradientBuilder;
			if (ColorGradientBuilder != null) {
				// Rebuild requests from the gradient builder are forwarded as rebuild requests of
				// this builder.
				ColorGradientBuilder.RebuildRequired += ColorGradientBuilder_RebuildRequired;
			}
			InvalidateChildElements();
		}

		private void UpdateColorGradientBuilder(ILegendDescription legendDescription) {
			if (ColorGradientBuilder == null) {
				// A new builder is initialised from the description before its change event is
				// connected.
				ColorGradientBuilder = new ColorGradientBuilder();
				ColorGradientBuilder.InitDefaults(legendDescription, InitDefaultsModes.UseLegendDescription);

				SetColorGradientBuilder(ColorGradientBuilder);
			}

			// The builder's settings are copied from this builder on every delegated rebuild, so
			// its settings follow this builder.
			ColorGradientBuilder.Legende = Legende;
			ColorGradientBuilder.ManualSampleValues = ManualSampleValues;
			ColorGradientBuilder.LegendSampleValueMode = LegendSampleValueMode;
			ColorGradientBuilder.PseudoValueLabelling = PseudoValueLabelling;
		}

		void ColorGradientBuilder_RebuildRequired(object sender, EventArgs e) {
			RaiseRebuildRequired();
		}

		private bool DelegateRebuildToColorGradientBuilder(ILegendDescription legendDescription) {
			// When the flag is off, the gradient builder is left as it is and the normal build
			// runs.
			if (!UseColorGradientBuilder) {
				return false;
			}

			var colorGradientDescription = legendDescription as ColorGradientDescription;

			if (colorGradientDescription == null) {
				// A non-gradient description ends delegation. The handler is detached before the
				// builder is dropped, so it no longer triggers rebuilds here.
				if (ColorGradientBuilder != null) {
					ColorGradientBuilder.RebuildRequired -= ColorGradientBuilder_RebuildRequired;
				}
				ColorGradientBuilder = null;
				return false;
			}

			UpdateColorGradientBuilder(legendDescription);
			ColorGradientBuilder.Rebuild(legendDescription);

			return true;
		}

		protected enum DisplayDefinitionModes {
			DescriptionDefined,
			LayoutDefined
		}
	}
}
