/*
 * Shows the colour-gradient part of a multi-line or Boston-grid legend in a property grid. The
 * gradient builder is looked up from the legend's current builder on each access. Every property
 * copes with its absence: getters fall back to defaults, and setters do nothing. One
 * LegendSampleValueModes value is split into auto/manual, calculation and smoothing rows by
 * converters. Show* properties named in Conditions, together with RefreshProperties.All, decide
 * which rows the grid shows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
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
    public class LegendSurrogateColorGradientLegendBuilder : BaseLegendBuilderSurrogate
    {
        /// <summary>
        /// Fallback mode used when no gradient builder is present; it is never assigned in this
        /// class, so it holds the enum's default value.
        /// </summary>
        static LegendSampleValueModes DefaultLegendSampleValueMode;
        public LegendSurrogateColorGradientLegendBuilder(AnalysisLegendComponent legende)
            : base(legende)
        {
            // When a description exists, the manual sample values receive its type converter for
            // their values.
            if (this.m_description != null && ManualSampleValues != null)
                this.ManualSampleValues.ValuesConverter = this.m_description.GetTypeConverter();
        }

        /// <summary>
        /// Rejects legends whose builder yields no inner colour gradient builder; unlike the
        /// chart-size surrogate, this override does not call the base check.
        /// </summary>
        protected override void ThrowIfInvalidSettings()
        {
            if (ColorGradientBuilder == null)
                throw new ArgumentException("LegendSurrogateMultiLineLegendBuilder darf nur mit einem ColorGradientBuilder verwendet werden!");
        }

        static LegendSurrogateColorGradientLegendBuilder()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateColorGradientLegendBuilder));
        }

        /// <summary>
        /// Only MultiLineLegendBuilder and BostonGridBuilder carry a gradient builder; any other
        /// builder, or a null legend, gives null. It is static, so no surrogate instance is needed.
        /// </summary>
        public static ColorGradientBuilder GetInnerColorGradientBuilder(AnalysisLegendComponent legende)
        {
            var builder = legende?.LegendBuilder as MultiLineLegendBuilder;
            if (builder != null)
                return builder?.ColorGradientBuilder;

            var boston = legende?.LegendBuilder as BostonGridBuilder;
            if (boston != null)
                return boston?.ColorGradientBuilder;

            return null;
        }

        /// <summary>
        /// Recomputed on every access through GetInnerColorGradientBuilder, so a builder replaced
        /// on the legend is picked up at once.
        /// </summary>
        private ColorGradientBuilder ColorGradientBuilder => GetInnerColorGradientBuilder(this.m_legende);

        private bool ConditionShowBeispielwerte => this.m_description is SizeCalculationDescription;

        public LegendSampleValueModes LegendSampleValueMode => this.ColorGradientBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Auswahl", Order = 12)]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAutoManualConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool LegendSampleValueMode_AutoManual
        {
            // Has no Condition, so the auto/manual row is always shown. The getter maps either the
            // builder's mode or the static fallback.
            get => LegendSampleValueModesAutoManualConverter.GetValue(ColorGradientBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode);

            set
            {
                // CalcValue combines the new auto/manual choice with the current mode so the other
                // aspects stay unchanged; without a builder the assignment is skipped.
                if (ColorGradientBuilder != null)
                    ColorGradientBuilder.LegendSampleValueMode =
                        LegendSampleValueModesAutoManualConverter.CalcValue(ColorGradientBuilder.LegendSampleValueMode, value);
            }
        }

        /// <summary>
        /// Unlike the chart-size surrogate, this has no description check; any non-manual mode
        /// shows the calculation and smoothing rows, including the fallback mode when there is no
        /// builder.
        /// </summary>
        private bool ShowLegendSampleValueModeCalcModes => LegendSampleValueMode.IsManual() == false;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Berechnung", Order = 13,
             Condition = "ShowLegendSampleValueModeCalcModes")]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesAuswahlConverter))]
        public LegendSampleValueModes LegendSampleValueMode_Berechnung
        {
            get => LegendSampleValueModesAuswahlConverter.GetValue(ColorGradientBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode);

            set
            {
                if (ColorGradientBuilder != null)
                    ColorGradientBuilder.LegendSampleValueMode =
                        LegendSampleValueModesAuswahlConverter.CalcValue(ColorGradientBuilder.LegendSampleValueMode, value);
            }
        }

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("Glaetten", Order = 14,
             Condition = "ShowLegendSampleValueModeCalcModes")]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.LegendSampleValueModesGlaettenConverter))]
        public bool LegendSampleValueMode_Glaetten
        {
            get => LegendSampleValueModesGlaettenConverter.GetValue(ColorGradientBuilder?.LegendSampleValueMode ?? DefaultLegendSampleValueMode);

            set
            {
                if (ColorGradientBuilder != null)
                    ColorGradientBuilder.LegendSampleValueMode =
                        LegendSampleValueModesGlaettenConverter.CalcValue(ColorGradientBuilder.LegendSampleValueMode, value);
            }
        }

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("PseudoValueLabelling", Order = 23)]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.Internal.PseudoValueLabellingModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public PseudoValueLabellingModes PseudoValueLabelling
        {
            // Falls back to Auto when no gradient builder exists.
            get => ColorGradientBuilder?.PseudoValueLabelling ?? PseudoValueLabellingModes.Auto;
            set
            {
                if (ColorGradientBuilder != null) ColorGradientBuilder.PseudoValueLabelling = value;
            }
        }

        /// <summary>
        /// Asks the gradient builder whether pseudo values take effect for the current description;
        /// without a builder it is false, which hides the manual values row.
        /// </summary>
        public bool ShowManualSampleValues => (ColorGradientBuilder?.PseudoValsHaveEffect(m_description)) ?? false;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("BenutzerdefinierteWerte", Condition = "ShowManualSampleValues", Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
        public SampleValueCollection ManualSampleValues
        {
            get => ColorGradientBuilder?.ManualSampleValues;
            set
            {
                if (ColorGradientBuilder != null) ColorGradientBuilder.ManualSampleValues = value;
            }

        }

        /// <summary>
        /// True only when manual values are hidden and labelling is Labels. Example:
        /// PseudoValsHaveEffect false and PseudoValueLabelling Labels gives (false || false) ==
        /// false, which is true, so only the labels editor is offered.
        /// </summary>
        public bool ShowSampleLabels => (ShowManualSampleValues || PseudoValueLabelling != PseudoValueLabellingModes.Labels) == false;

        [CategoryBeispielwerte]
        [LTPropertyResAttribute("BenutzerdefinierteBezeichnungen", Condition = "ShowSampleLabels", Order = 30)]
        [TypeConverter(typeof(SampleValueCollectionReadOnlyLabelsOnlyTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditorLabelsOnly), typeof(LTTypeEditor))]
        public SampleValueCollection SampleLabels
        {
            // Shares the ManualSampleValues collection with ManualSampleValues; only the editor
            // and converter differ.
            get => ColorGradientBuilder?.ManualSampleValues;
            set
            {
                if (ColorGradientBuilder != null) ColorGradientBuilder.ManualSampleValues = value;
            }
        }

        /// <summary>
        /// Editor for the two box scale properties, which limits input to factors between 0.1 and
        /// 10.
        /// </summary>
        private class VerlaufBoxScaleEditor : PercentEditorWinforms
        {
            public VerlaufBoxScaleEditor()
                : base()
            {
                this.MinimumValue = 0.1f;
                this.MaximumValue = 10f;
            }
        }

        [CategoryFarbverlauf]
        [TypeConverter(typeof(PercentConverter))]
        [Editor(typeof(VerlaufBoxScaleEditor), typeof(LTTypeEditor))]
        [LTPropertyResAttribute("VerlaufBoxWidthScale")]
        public float VerlaufBoxWidthScale
        {
            get
            {
                // 1 stands for an unscaled box when no gradient builder exists, and the setter
                // then does nothing.
                return this.ColorGradientBuilder?.VerlaufBoxWidthScale ?? 1f;
            }
            set
            {
                if (this.ColorGradientBuilder != null)
                    this.ColorGradientBuilder.VerlaufBoxWidthScale = value;
            }
        }

        [CategoryFarbverlauf]
        [TypeConverter(typeof(PercentConverter))]
        [Editor(typeof(VerlaufBoxScaleEditor), typeof(LTTypeEditor))]
        [LTPropertyResAttribute("VerlaufBoxHeightScale")]
        public float VerlaufBoxHeightScale
        {
            get
            {
                // Same fallback of 1 as the width scale; the height is scaled independently of the
                // width.
                return this.ColorGradientBuilder?.VerlaufBoxHeightScale ?? 1f;
            }
            set
            {
                if (this.ColorGradientBuilder != null)
                    this.ColorGradientBuilder.VerlaufBoxHeightScale = value;
            }
        }

    }
}
