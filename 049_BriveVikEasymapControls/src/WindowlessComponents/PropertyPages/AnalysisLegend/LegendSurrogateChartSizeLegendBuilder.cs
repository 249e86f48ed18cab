/*
 * Exposes the settings of a chart-size legend builder in a property grid. Each public property
 * reads and writes straight through to the ChartSizeLegendBuilder held by the legend component,
 * and the private Show* properties named in the attribute Condition strings decide which rows
 * appear. The sample-value settings live in one LegendSampleValueModes value on the builder, which
 * three properties split apart and recombine through converters. Properties marked
 * RefreshProperties.All make the grid re-query the other rows after a change, so dependent
 * conditions are evaluated again. UseScaledFieldsConverter is a separate boolean converter built
 * from two resource texts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Layout;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateChartSizeLegendBuilder : BaseLegendBuilderSurrogate
    {
        /// <summary>
        /// Fails early when the legend holds no ChartSizeLegendBuilder, because most properties
        /// below dereference ChartSizeBuilder without a null check.
        /// </summary>
        public LegendSurrogateChartSizeLegendBuilder(AnalysisLegendComponent legende)
            : base(legende)
        {
            if (legende == null) throw new ArgumentNullException(nameof(legende));
            this.m_legende = legende;
            if (ChartSizeBuilder == null)
                throw new ArgumentException("LegendSurrogateChartSizeLegendBuilder darf nur mit einem ChartSizeLegendBuilder verwendet werden!");

            // When a legend description exists, the manual sample values are given the
            // description's type converter for their values.
            if (m_description != null && ManualSampleValues != null)
                ManualSampleValues.ValuesConverter = this.m_description.GetTypeConverter();
        }

        protected override void ThrowIfInvalidSettings()
        {
            base.ThrowIfInvalidSettings();
        }

        /// <summary>
        /// Registers the type with LtPropertySpecTypeDescriptionProvider once, before the first
        /// instance or static member is used.
        /// </summary>
        static LegendSurrogateChartSizeLegendBuilder()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateChartSizeLegendBuilder));
        }

        /// <summary>
        /// Evaluated on every access, so it follows whatever builder the legend holds at the
        /// moment; it is null if the legend is null or holds another kind of builder.
        /// </summary>
        private ChartSizeLegendBuilder ChartSizeBuilder => this.m_legende?.LegendBuilder as ChartSizeLegendBuilder;


        private bool ShowNullLabel => ChartSizeLegendBuilder.ShowBeschriftungNullPropertyHasEffect(m_description);
        [CategoryDarstellung]
        [LTPropertyResAttribute("NullLinieBeschriften", Order = 11,
             Condition = "ShowNullLabel")]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
        public bool NullLabel
        {
            get => ChartSizeBuilder.ShowBeschriftungNull;
            set => ChartSizeBuilder.ShowBeschriftungNull = value;
        }

        private bool ShowLabelSuffix => ChartSizeLegendBuilder.ShowLabelSuffix(m_description);
        [CategoryDarstellung]
        [LTPropertyResAttribute("EinheitAngeben", Order = 16,
             Condition = "ShowLabelSuffix")]
        public string LabelSuffix
        {
            get => ChartSizeBuilder.LabelSuffix;
            set => ChartSizeBuilder.LabelSuffix = value;
        }

        public LegendSampleValueModes LegendSampleValueMode => ChartSizeBuilder.LegendSampleValueMode;


        /// <summary>
        /// Sample rows are shown only when the description's IsStetig() is true; without a
        /// description this is false, which hides every row that depends on it.
        /// </summary>
        private bool ShowLegendSamples => m_description?.IsStetig() ?? false;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Auswahl", Order = 12,
             Condition = "ShowLegendSamples")]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAutoManualConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool LegendSampleValueMode_AutoManual
        {
            // The converter extracts only the auto/manual aspect of the combined mode; the setter
            // passes the current mode to CalcValue so that only this aspect changes and the
            // calculation and smoothing parts are kept.
            get => LegendSampleValueModesAutoManualConverter.GetValue(ChartSizeBuilder.LegendSampleValueMode);

            set
            {
                ChartSizeBuilder.LegendSampleValueMode =
                    LegendSampleValueModesAutoManualConverter.CalcValue(ChartSizeBuilder.LegendSampleValueMode, value);
            }
        }

        /// <summary>
        /// Calculation and smoothing rows appear only in automatic mode, and only when sample rows
        /// are shown at all.
        /// </summary>
        private bool ShowLegendSampleValueModeCalcModes => LegendSampleValueMode.IsManual() == false && ShowLegendSamples;


        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Berechnung", Order = 13,
             Condition = "ShowLegendSampleValueModeCalcModes")]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAuswahlConverter))]
        public LegendSampleValueModes LegendSampleValueMode_Berechnung
        {
            get => LegendSampleValueModesAuswahlConverter.GetValue(ChartSizeBuilder.LegendSampleValueMode);

            set
            {
                ChartSizeBuilder.LegendSampleValueMode =
                    LegendSampleValueModesAuswahlConverter.CalcValue(ChartSizeBuilder.LegendSampleValueMode, value);
            }
        }

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Glaetten", Order = 14,
             Condition = "ShowLegendSampleValueModeCalcModes")]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesGlaettenConverter))]
        public bool LegendSampleValueMode_Glaetten
        {
            get => LegendSampleValueModesGlaettenConverter.GetValue(ChartSizeBuilder.LegendSampleValueMode);

            set
            {
                ChartSizeBuilder.LegendSampleValueMode =
                    LegendSampleValueModesGlaettenConverter.CalcValue(ChartSizeBuilder.LegendSampleValueMode, value);
            }
        }

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("PseudoValueLabelling", Order = 23, Condition = nameof(ShowPseudoValueLabelling))]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.PseudoValueLabellingModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public PseudoValueLabellingModes PseudoValueLabelling
        {
            // Falls back to Auto when no builder is present, and the setter then does nothing.
            get => ChartSizeBuilder?.PseudoValueLabelling ?? PseudoValueLabellingModes.Auto;
            set
            {
                if (ChartSizeBuilder != null) ChartSizeBuilder.PseudoValueLabelling = value;
            }
        }

        /// <summary>
        /// Manual values are offered only in manual mode and only for descriptions that show sample
        /// rows.
        /// </summary>
        private bool ShowSampleValues => LegendSampleValueMode.IsManual() && ShowLegendSamples;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("BenutzerdefinierteWerte", Condition = "ShowSampleValues", Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
        public SampleValueCollection ManualSampleValues
        {
            get => ChartSizeBuilder?.ManualSampleValues;
            set
            {
                if (ChartSizeBuilder != null) ChartSizeBuilder.ManualSampleValues = value;
            }

        }

        /// <summary>
        /// True only when manual values are hidden and the labelling mode is Labels. Example:
        /// automatic mode with PseudoValueLabelling set to Labels gives (false || false) == false,
        /// which is true, so the labels-only editor is shown instead of the full value editor.
        /// </summary>
        public bool ShowSampleLabels =>
            (ShowSampleValues || PseudoValueLabelling != PseudoValueLabellingModes.Labels) == false;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("BenutzerdefinierteBezeichnungen", Condition = "ShowSampleLabels", Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyLabelsOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditorLabelsOnly), typeof(LTTypeEditor))]
        public SampleValueCollection SampleLabels
        {
            // Edits the same ManualSampleValues collection as ManualSampleValues, but through a
            // labels-only editor and converter.
            get => ChartSizeBuilder?.ManualSampleValues;
            set
            {
                if (ChartSizeBuilder != null) ChartSizeBuilder.ManualSampleValues = value;
            }
        }

        private bool ShowPseudoValueLabelling => ShowLegendSamples;

        public int ShowNeutralBrush => 1;
        [LTPropertyResAttribute("Fuellung", Condition = nameof(ShowNeutralBrush))]
        [CategorySymboldarstellung]
        [Editor(typeof(BriveVik.Common.TypeEditors.BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public BriveVik.Drawing.Brush NeutralBrush
        {
            get => ChartSizeBuilder.NeutralBrush;
            set => ChartSizeBuilder.NeutralBrush = value;
        }

    }

    /// <summary>
    /// Boolean converter that passes two resource texts from PropertyPages_Resources to
    /// BoolTypeConverter.
    /// </summary>
    public class UseScaledFieldsConverter : BoolTypeConverter
    {
        public UseScaledFieldsConverter()
            : base(PropertyPages_Resources.UseScaledFieldsConverter_true,
                PropertyPages_Resources.UseScaledFieldsConverter_false)
        {
        }
    }
}
