/*
 * Exposes the settings of a MultiLineLegendBuilder on an analysis legend as editable properties
 * for a property grid. Each property re-reads the builder from the legend component on every
 * access. When no such builder is attached, getters return fixed defaults and setters do nothing.
 * Boolean and int condition members, computed from the inherited description and the legend's
 * edited feature, are named as the Condition of each property's LTPropertyRes attribute. The file
 * also holds a double converter that maps blank text to a sentinel, and two KlartextTypeConverter
 * subclasses that pair enum values with resource texts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using Brush = BriveVik.Drawing.Brush;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    /// <summary>
    /// <see cref="BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.MultiLineLegendBuilder"/><br />
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateMultiLineLegendBuilder : BaseLegendBuilderSurrogate
    {
        /// <summary>
        /// Fallback mode that every sample-value getter reads whenever no MultiLineLegendBuilder is
        /// attached.
        /// </summary>
        private static LegendSampleValueModes DefaultLegendSampleValueMode;

        public LegendSurrogateMultiLineLegendBuilder(AnalysisLegendComponent legende) : base(legende)
        {
            // Both checks are needed because ManualSampleValues reads through the builder and
            // yields null when the legend has none.
            if (m_description != null && ManualSampleValues != null)
            {
                // Hands the description's type converter to the sample value collection, so the
                // collection converts its values with the converter the description supplies.
                ManualSampleValues.ValuesConverter = m_description.GetTypeConverter();
            }
        }

        protected override void ThrowIfInvalidSettings()
        {
            // The builder property yields null both for a missing legend and for a builder of
            // another type, so either case raises this exception.
            if (MultiLineLegendBuilder == null)
                throw new ArgumentException("LegendSurrogateMultiLineLegendBuilder darf nur mit einem MultiLineLegendBuilder verwendet werden!");
        }

        static LegendSurrogateMultiLineLegendBuilder()
        {
            // The static constructor runs once before the type is first used, so the registration
            // is in place before any instance is described.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateMultiLineLegendBuilder));
        }

        /// <summary>
        /// Evaluated on each access, so a builder swapped on the legend is picked up at once. The
        /// hard cast throws InvalidCastException if m_legende is set but is not a LegendComponent,
        /// and the `as` yields null for other builder kinds.
        /// </summary>
        MultiLineLegendBuilder MultiLineLegendBuilder => ((LegendComponent)m_legende)?.LegendBuilder as MultiLineLegendBuilder;

        private bool ShowClassLabel
        {
            get
            {
                // ClassLabel's condition is false only in this one combination: the builder draws
                // a colour gradient and the description is a ColorGradientDescription.
                if ((MultiLineLegendBuilder?.UseColorGradientBuilder ?? false) && m_description is ColorGradientDescription)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// The setter stores the text only after passing it through ColumnSplitter, so the label
        /// read back can differ from the text entered.
        /// </summary>
        [LegendInhalt.CategoryOptionaleSpalten]
        [LTPropertyRes("ClassLabel", Condition = nameof(ShowClassLabel), Order = 2)]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors.MultiColumnLegendRowConverter))]
        [BriveVik.Data.Common.Scripting.UI.ScriptingContextProviderProperty("ClassLabelScriptingContextProvider")]
        [Editor(typeof(DefaultClassLabelEditor), typeof(LTTypeEditor))]
        // Es wird hier kein ExtendedEditor verwendet, weil der Einsatz überflüssig ist - alle Daten sind ja am Abschnitt eindeutig zu identifizieren
        [ContentLegendUsage]
        public string ClassLabel { get => MultiLineLegendBuilder?.ClassLabel; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.ClassLabel = ColumnSplitter.SetzeFarbmusterfeldInEigeneSpalte(value); } }
        /// <summary>
        /// Referenced by name from the scripting attribute on ClassLabel. It dereferences the
        /// builder without a null check, so it needs a MultiLineLegendBuilder to be attached.
        /// </summary>
        private Data.Common.Scripting.IScriptingContextProvider ClassLabelScriptingContextProvider => MultiLineLegendBuilder.WerteklasseScriptingContextProvider;

        /// <summary>
        /// True only when the description is a SizeCalculationDescription.
        /// </summary>
        private bool ConditionShowBeispielwerte => m_description is SizeCalculationDescription;

        /// <summary>
        /// Without a builder this reads false.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LegendInhalt.CategoryFilterZeilen]
        [LTPropertyRes("NurBesetzteKlassen", Condition = nameof(WerteklassenOpsSinnvoll), Order = 10)]
        public bool ShowNonemptyOnly { get => MultiLineLegendBuilder?.ShowNonemptyOnly ?? false; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.ShowNonemptyOnly = value; } }

        /// <summary>
        /// Without a builder this reads ShowRestklasseModes.Nein.
        /// </summary>
        [TypeConverter(typeof(ShowRestklasseModesConverter))]
        [LegendInhalt.CategoryFilterZeilen]
        [LTPropertyRes("AnzeigeNichtKlassifizierte", Condition = nameof(WerteklassenOpsSinnvoll), Order = 11)]
        public ShowRestklasseModes ShowRestklasse { get => MultiLineLegendBuilder?.ShowRestklasse ?? ShowRestklasseModes.Nein; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.ShowRestklasse = value; } }


        /// <summary>
        /// The three class-boundary texts fall back to an empty string both when the builder is
        /// missing and when it holds null.
        /// </summary>
        [LegendInhalt.CategoryBeschriftungKlassengrenzen]
        [LTPropertyRes("UntenOffen", Condition = nameof(WerteklassenOpsSinnvoll), Order = 14)]
        public string TextEmptyVon { get => MultiLineLegendBuilder?.TextEmptyVon ?? string.Empty; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.TextEmptyVon = value; } }

        [LegendInhalt.CategoryBeschriftungKlassengrenzen]
        [LTPropertyRes("Zwischentexte", Condition = nameof(WerteklassenOpsSinnvoll), Order = 15)]
        public string TextZwischen { get => MultiLineLegendBuilder?.TextZwischen ?? string.Empty; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.TextZwischen = value; } }

        [LegendInhalt.CategoryBeschriftungKlassengrenzen]
        [LTPropertyRes("ObenOffen", Condition = nameof(WerteklassenOpsSinnvoll), Order = 16)]
        public string TextEmptyBis { get => MultiLineLegendBuilder?.TextEmptyBis ?? string.Empty; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.TextEmptyBis = value; } }

        /// <summary>
        /// Condition for UniformAspectDisplayMode.
        /// </summary>
        private bool ShowUniformAspectDisplayMode
        {
            get
            {
                // m_description is dereferenced directly here, with no null check.
                var supportedModes = m_description.GetSupportedUniformAspectDisplayModes();
                // An exact equality test: the description must report precisely
                // NutzeEinstellungAuswertung.
                var anzeigeModeSinnvoll = supportedModes == UniformAspectDisplayModes.NutzeEinstellungAuswertung;
                // Also requires either the form row or the fill row to be offered. Example: if
                // ShowForm is false but ShowNeutralBrush is 1, and the supported mode matches, the
                // result is true.
                return (ShowForm || ShowNeutralBrush > 0) && anzeigeModeSinnvoll;
            }
        }

        [LegendInhalt.CategoryMusterfeld]
        [LTPropertyRes("OriginaldarstellungVerwenden", Condition = nameof(ShowUniformAspectDisplayMode), Order = 20)]
        [TypeConverter(typeof(UniformAspectDisplayModeConverter))]
        public UniformAspectDisplayModes UniformAspectDisplayMode { get => MultiLineLegendBuilder?.UniformAspectDisplayMode ?? UniformAspectDisplayModes.NutzeEinstellungLegende; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.UniformAspectDisplayMode = value; } }

        /// <summary>
        /// Asks the current legend description which feature it edits, passing Transparenz as the
        /// default. Transparenz is also used when no description exists.
        /// </summary>
        private EditedFeature EditedFeature => ((LegendComponent)m_legende).GetCurrentLegendDescription()?.GetEditedFeature(EditedFeature.Transparenz) ?? EditedFeature.Transparenz;

        public bool ShowForm
        {
            // Any exception raised while evaluating the condition is swallowed, and the form row
            // is then treated as hidden.
            get
            {
                try
                {
                    if (m_description == null)
                        return false;

                    // In gradient mode the transparency case is represented by the gradient
                    // itself, so no separate form row is offered.
                    if ((MultiLineLegendBuilder?.UseColorGradientBuilder ?? false) && EditedFeature == EditedFeature.Transparenz && m_description is ColorGradientDescription)
                        return false; // wird bei der Repräsentation des Verlaufes angezeigt, macht hier wenig Sinn

                    // Masking with Form and comparing to Form is true only when every Form bit is
                    // set. Any edited feature that lacks at least one Form bit returns true here.
                    if ((EditedFeature.Form & EditedFeature) != EditedFeature.Form)
                        return true;

                    // When the edited feature does include Form, the builder's
                    // UserCanChangeSampleValueStyle flag decides the result.
                    return MultiLineLegendBuilder?.UserCanChangeSampleValueStyle ?? false;
                }
                catch { return false; }
            }
        }
        /// <summary>
        /// Without a builder this reads null.
        /// </summary>
        [LegendInhalt.CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Form", Condition = nameof(ShowForm), Order = 21)]
        [Editor(typeof(PropertyPageEditors.EMSampleValueStyleEditor), typeof(LTTypeEditor))]
        [MergableProperty(false)]
        public BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders.SampleValueStyle SampleValueStyle { get => MultiLineLegendBuilder?.SampleValueStyle; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.SampleValueStyle = value; } }

        /// <summary>
        /// An int rather than a bool. It is 0 whenever any Transparenz bit is set in the edited
        /// feature and 1 otherwise, and ShowUniformAspectDisplayMode tests it with &gt; 0.
        /// </summary>
        public int ShowNeutralBrush => (EditedFeature & EditedFeature.Transparenz) != 0 ? 0 : 1;
        [LegendInhalt.CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Fuellung", Condition = nameof(ShowNeutralBrush), Order = 22)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush NeutralBrush { get => MultiLineLegendBuilder?.NeutralBrush; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.NeutralBrush = value; } }

        /// <summary>
        /// 1 only when the edited feature is exactly Groesse, not merely when it contains that
        /// flag.
        /// </summary>
        public int ShowUseScaledSizes => EditedFeature != EditedFeature.Groesse ? 0 : 1;
        /// <summary>
        /// Maps the builder's bool UseScaledSizes to the enum: true gives Originalgroesse, and
        /// false or a missing builder gives EinheitlicheGroesse. RefreshProperties.All makes the
        /// grid re-query the other properties, which ShowSymbolEnlargement depends on.
        /// </summary>
        [LegendInhalt.CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Groesse", Condition = nameof(ShowUseScaledSizes), Order = 23)]
        [TypeConverter(typeof(SymbolSizeModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public SymbolSizeModes SymbolSizeMode { get { return (MultiLineLegendBuilder?.UseScaledSizes ?? false) ? SymbolSizeModes.Originalgroesse : SymbolSizeModes.EinheitlicheGroesse; } set { if (MultiLineLegendBuilder != null) { MultiLineLegendBuilder.UseScaledSizes = value == SymbolSizeModes.Originalgroesse; } } }

        /// <summary>
        /// Enlargement is withheld only when size is the edited feature and original sizes are
        /// chosen.
        /// </summary>
        public bool ShowSymbolEnlargement => (ShowUseScaledSizes == 0) || (SymbolSizeMode == SymbolSizeModes.EinheitlicheGroesse);
        /// <summary>
        /// The factor is shown through PercentConverter, so 1f, the fallback without a builder,
        /// reads as 100%.
        /// </summary>
        [LegendInhalt.CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Vergroesserung", Condition = nameof(ShowSymbolEnlargement), Order = 24)]
        [TypeConverter(typeof(PercentConverter))]
        public float SymbolEnlargement
        {
            get => MultiLineLegendBuilder?.SymbolEnlargement ?? 1f;
            set
            {
                // Accepts 0.1 through 10 inclusive. For example, 2.5 (250%) is stored, while 0.05
                // is rejected. The check runs before the builder check, so an out-of-range value
                // throws even when no builder is attached.
                if ((value < 0.1f) || (value > 10))
                    throw new ArgumentOutOfRangeException(nameof(SymbolEnlargement), "Die Größe muss zwischen 10% und 1000% liegen!");

                if (MultiLineLegendBuilder != null)
                    MultiLineLegendBuilder.SymbolEnlargement = value;
            }
        }

        /// <summary>
        /// False when there is no description.
        /// </summary>
        public bool Stetig => m_description?.IsStetig() ?? false;
        public LegendSampleValueModes LegendSampleValueMode => MultiLineLegendBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode;
        /// <summary>
        /// Every sample-value row is tied to the description being continuous.
        /// </summary>
        private bool ShowSampleValueProperties => Stetig;
        /// <summary>
        /// Both getter and setter go through the converter. The setter derives the new mode from
        /// the builder's current mode plus the new bool, rather than assigning a fresh mode.
        /// RefreshProperties.All is there because the calculation rows depend on IsManual.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Auswahl", Condition = nameof(ShowSampleValueProperties), Order = 12)]
        [TypeConverter(typeof(LegendSampleValueModesAutoManualConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool LegendSampleValueMode_AutoManual { get { return LegendSampleValueModesAutoManualConverter.GetValue(MultiLineLegendBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode); } set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.LegendSampleValueMode = LegendSampleValueModesAutoManualConverter.CalcValue(MultiLineLegendBuilder.LegendSampleValueMode, value); } }

        /// <summary>
        /// The calculation and smoothing rows appear only for continuous descriptions whose current
        /// mode is not manual.
        /// </summary>
        private bool ShowLegendSampleValueModeCalcModes => ShowSampleValueProperties && !LegendSampleValueMode.IsManual();
        /// <summary>
        /// This and the smoothing property below edit the same LegendSampleValueMode through
        /// different converters. Each setter recomputes the mode from the builder's current value,
        /// so one edit builds on the previous one.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Berechnung", Condition = nameof(ShowLegendSampleValueModeCalcModes), Order = 13)]
        [TypeConverter(typeof(LegendSampleValueModesAuswahlConverter))]
        public LegendSampleValueModes LegendSampleValueMode_Berechnung { get { return LegendSampleValueModesAuswahlConverter.GetValue(MultiLineLegendBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode); } set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.LegendSampleValueMode = LegendSampleValueModesAuswahlConverter.CalcValue(MultiLineLegendBuilder.LegendSampleValueMode, value); } }
        /// <summary>
        /// Reads and writes the same underlying mode as the two properties above, by way of the
        /// smoothing converter.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Glaetten", Condition = nameof(ShowLegendSampleValueModeCalcModes), Order = 14)]
        [TypeConverter(typeof(LegendSampleValueModesGlaettenConverter))]
        public bool LegendSampleValueMode_Glaetten { get { return LegendSampleValueModesGlaettenConverter.GetValue(MultiLineLegendBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode); } set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.LegendSampleValueMode = LegendSampleValueModesGlaettenConverter.CalcValue(MultiLineLegendBuilder.LegendSampleValueMode, value); } }


        /// <summary>
        /// RefreshProperties.All is needed because ShowSampleLabels depends on this value. Without
        /// a builder it reads WertangabenInLegendeAnzeigen.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("PseudoValueLabelling", Condition = nameof(ShowSampleValueProperties), Order = 23)]
        [TypeConverter(typeof(PseudoValueLabellingModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public PseudoValueLabellingModes PseudoValueLabelling { get => MultiLineLegendBuilder?.PseudoValueLabelling ?? PseudoValueLabellingModes.WertangabenInLegendeAnzeigen; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.PseudoValueLabelling = value; } }

        /// <summary>
        /// The builder decides, given the description, whether manual pseudo values take effect.
        /// Without a builder the result is false.
        /// </summary>
        public bool ShowManualSampleValues => MultiLineLegendBuilder?.PseudoValsHaveEffect(m_description) ?? false;
        /// <summary>
        /// The same collection is also exposed as SampleLabels.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("BenutzerdefinierteWerte", Condition = nameof(ShowManualSampleValues), Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
        public SampleValueCollection ManualSampleValues { get => MultiLineLegendBuilder?.ManualSampleValues; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.ManualSampleValues = value; } }

        /// <summary>
        /// Because this requires ShowManualSampleValues to be false, the two rows with Order 30
        /// never both have a true condition. Labels are offered only for the NurLabel labelling
        /// mode.
        /// </summary>
        public bool ShowSampleLabels => !ShowManualSampleValues && ShowSampleValueProperties && PseudoValueLabelling == PseudoValueLabellingModes.NurLabel;
        /// <summary>
        /// Reads and writes the same ManualSampleValues collection as above, but through the
        /// labels-only converter and editor.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("BenutzerdefinierteBezeichnungen", Condition = nameof(ShowSampleLabels), Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyLabelsOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditorLabelsOnly), typeof(LTTypeEditor))]
        public SampleValueCollection SampleLabels { get => MultiLineLegendBuilder?.ManualSampleValues; set { if (MultiLineLegendBuilder != null) MultiLineLegendBuilder.ManualSampleValues = value; } }
    }

    /// <summary>
    /// Lets a double property be left blank by using double.MaxValue as its "no value" marker.
    /// </summary>
    class MinMaxValueConverter : DoubleConverter
    {
        /// <summary>
        /// This sentinel round-trips: blank text becomes MaxValue, and MaxValue becomes blank text
        /// again.
        /// </summary>
        public const double NoValue = double.MaxValue;

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Both null and an empty string map to the sentinel instead of being parsed.
            // object.Equals accepts a null value, so the order of the two tests does not matter.
            if (object.Equals(value, string.Empty) || value == null)
                return NoValue;
            // All other input is parsed by DoubleConverter, which throws on text it cannot read.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The destination type is checked first, so the unboxing cast runs only for string
            // output and requires a boxed double.
            if (destinationType == typeof(string) && (double)value == NoValue)
                return string.Empty;
            // Values other than the sentinel, and destinations other than string, are formatted by
            // DoubleConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Konvertierung zwischen <see cref="SymbolSizeModes"/> und <see cref="string"/>.
    /// </summary>
    public class SymbolSizeModesConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Konstruiert einen neuen <see cref="SymbolSizeModesConverter"/>.
        /// </summary>
        public SymbolSizeModesConverter() : base(
            new object[] {
                SymbolSizeModes.Originalgroesse,
                SymbolSizeModes.EinheitlicheGroesse
            },
            new string[] {
                PropertyPages_Resources.SymbolSizeModes_Originalgroesse,
                PropertyPages_Resources.SymbolSizeModes_EinheitlicheGroesse
            })
        {
        }
    }
    /// <summary>
    /// Konvertierung zwischen <see cref="UniformAspectDisplayModes"/> und <see cref="string"/>.
    /// </summary>
    public class UniformAspectDisplayModeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public UniformAspectDisplayModeConverter() : base(
            new object[] {
                UniformAspectDisplayModes.NutzeEinstellungLegende,
                UniformAspectDisplayModes.NutzeEinstellungAuswertung
            },
            new string[] {
                PropertyPages_Resources.UniformAspectDisplayModes_AlwaysUseLegendSettings,
                PropertyPages_Resources.UniformAspectDisplayModes_UseAnalysisSettingIfUniform

            })
        {
        }
    }
}
