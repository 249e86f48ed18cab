/*
 * Builds a size legend in which sample charts are drawn at sizes derived from either a size
 * calculation description or a classification description, placed as one DiagramSizes component in
 * the single cell of the legend grid. Rebuild checks that size is among the edited features. It
 * then sends classification descriptions down their own path and converts everything else to a
 * SizeCalculationDescription. Both paths turn the description into an array of ValueSizePair and
 * pass it to InternalInsertChartSizeBox, which copies values, sizes, labels and the builder's
 * display settings onto the component. In any mode other than manual, the computed values are
 * written back into ManualSampleValues, so that collection holds the latest automatic values. A
 * static fallback pie chart is shared by all instances and is cloned before it is attached to a
 * legend.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using Color = BriveVik.Drawing.Color;
using Pen = BriveVik.Drawing.Pen;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
    /// <summary>
    /// Repräsentiert eine größenabhängige Bildlegende.
    /// </summary>
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public class ChartSizeLegendBuilder : BaseAnalysisLegendBuilder, ISampleValuesSupport, ILegendEntryHitInfo, IHighlightableRegions
    {
        /// <summary>
        /// Backs ShowBeschriftungNull; it is copied onto the DiagramSizes component on each insert
        /// and persisted as an XML attribute.
        /// </summary>
        private bool m_bShowBeschriftungNull;
        /// <summary>
        /// Starts as an empty string, not null, so the suffix passed to the component is empty
        /// until it is set.
        /// </summary>
        private string m_labelSuffix = "";

        /// <summary>
        /// Backs DefaultBrush; starts null.
        /// </summary>
        private Brush m_defBrush;

        /// <summary>
        /// Becomes the Brush of the DiagramSizes component on each insert and whenever NeutralBrush
        /// changes.
        /// </summary>
        private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;

        /// <summary>
        /// Static, so every builder instance shares one fallback chart; it is created lazily as a
        /// SimplePie and is cloned in InternalInsertChartSizeBox before use.
        /// </summary>
        private static BaseOneDimChart _ersatzChart;

        /// <summary>
        /// Starts at the extension's default mode, but ReadXml falls back to Manual when the
        /// attribute is missing.
        /// </summary>
        private LegendSampleValueModes m_legendSampleValueMode = LegendSampleValueModesExtensions.DefaultMode;
        /// <summary>
        /// In manual mode this is the source of sample values and labels; in other modes it is
        /// overwritten with the computed values.
        /// </summary>
        private SampleValueCollection m_manualSampleValues = new SampleValueCollection();
        /// <summary>
        /// Decides together with NaN values whether sample labels reach the chart component.
        /// </summary>
        private PseudoValueLabellingModes m_pseudoValueLabelling;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ChartSizeLegendBuilder"/>-Klasse.
        /// </summary>
        public ChartSizeLegendBuilder()
        {
        }

        /// <summary>Indicates what description types the LegendBuilderClass can work on.</summary>
        /// <param name="legendDescriptionTypes">DescriptionType values to ask for.</param>
        /// <returns>true if the DescriptionType can be created.</returns>
        public override bool IsSupported(DescriptionType legendDescriptionTypes)
        {
            // Classification descriptions are accepted as they are, because Rebuild draws them
            // from their class entries instead of converting them.
            return
                legendDescriptionTypes == SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription ||
                legendDescriptionTypes == ClassificationDescription.DescriptionType_ClassificationDescription;
        }

        /// <summary>
        /// Returns the description unchanged when it already is a SizeCalculationDescription;
        /// otherwise it tries a DescriptionConverter. It gives null for null input or when no
        /// conversion exists.
        /// </summary>
        private SizeCalculationDescription GetSizeCalculationDescription(ILegendDescription description)
        {
            if (description == null)
            {
                return null;
            }

            var sizeCalculationDescription = description as SizeCalculationDescription;

            if (sizeCalculationDescription != null)
            {
                return sizeCalculationDescription;
            }

            var dc = new DescriptionConverter();

            var cd = description as BaseClassificationDescription;
            // For descriptions that are not classifications, cd is null and the converter gets a
            // null formatter.
            dc.Converter = (cd as BaseClassificationDescription)?.Formatter;

            // The as cast can still give null if the converted result is of another type.
            if (dc.CanConvertTo(description, SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription))
            {
                var scd = dc.ConvertTo(description,
                    SizeCalculationDescription
                        .DescriptionType_SizeCalculationDescriptionDescription) as SizeCalculationDescription;
                return scd;
            }

            return null;
        }

        /// <summary>
        /// Gets transformed description applicable for this LegendBuilder.
        /// </summary>
        /// <param name="originalDescription">Original description.</param>
        /// <returns>Wellformed ChartSizeDescription.</returns>
        protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
        {
            // May return null, like GetSizeCalculationDescription.
            return GetSizeCalculationDescription(originalDescription);
        }

        private SizeDescriptionOptions SizeDescriptionOption
        {
            get
            {
                // Static size mode evaluates sizes at the current size; every other mode uses
                // normalized sizes.
                return ZoomDependentScaleMode == ZoomDependentScaleModes.StaticSize
                    ? SizeDescriptionOptions.CurrentSize
                    : SizeDescriptionOptions.NormalizedSize;
            }
        }

        /// <summary>
        /// Lazy iterator: the writes to ManualSampleValues in the automatic branch run only when
        /// the sequence is enumerated, which InsertChartSizeBox forces with ToArray.
        /// </summary>
        private IEnumerable<ValueSizePair> GetValueSizePairs(SizeCalculationDescription scd,
            WindowlessComponent legende)
        {
            if (LegendSampleValueMode.IsManual())
            {
                foreach (var sampleValueDefinition in ManualSampleValues)
                {
                    var vsp = new ValueSizePair();

                    vsp.Value = LTConvert.ToDoubleOrDefault(sampleValueDefinition.Value);
                    var descr = scd.Eval(vsp.Value, SizeDescriptionOption);
                    // A value the description cannot evaluate gets size 0 and keeps its place in
                    // the sequence.
                    vsp.Size = descr == null ? 0 : descr.ToWorldSize(legende);
                    vsp.Label = sampleValueDefinition.Label;

                    yield return vsp;
                }
            }
            else
            {
                // The values are materialized once because they are enumerated twice, once when
                // stored in ManualSampleValues and once in the loop below.
                var values = scd.GetSampleValues(LegendSampleValueMode).ToArray();
                ManualSampleValues.SetValues(values);
                // ChangeOnlyIfInvalid is passed, so existing labels are not simply replaced; the
                // labels are read back afterwards, so pairs get whatever the collection now holds.
                ManualSampleValues.SetDefaultLabels(SampleValueCollection.SetDefaultLabelsModes.ChangeOnlyIfInvalid);

                var labels = ManualSampleValues.GetLabels().ToArray();
                var labelIndex = 0;

                foreach (var d in values)
                {
                    var vsp = new ValueSizePair();
                    vsp.Value = d;
                    var descr = scd.Eval(d, SizeDescriptionOption);

                    vsp.Size = descr == null ? 0 : descr.ToWorldSize(legende);
                    // If there are fewer labels than values, the remaining pairs keep a null
                    // Label.
                    if (labelIndex < labels.Length)
                    {
                        vsp.Label = labels[labelIndex++];
                    }

                    yield return vsp;
                }
            }
        }

        /// <summary>
        /// Yields one pair per class entry whose display gives a size description with a positive
        /// world size. The value is the interval's upper bound, the statistics maximum for an open
        /// top interval, the discrete value, or NaN. For example, entries with sizes 0, 4 and 8
        /// yield two pairs, because the first is dropped.
        /// </summary>
        private static IEnumerable<ValueSizePair> GetValueSizePairs(ClassificationDescription cd,
            WindowlessComponent legende, ZoomDependentScaleModes zoomDependentScaleMode)
        {
            foreach (var entry in cd.Entries)
            {
                var d = DisplayHelper.GetSizeDescription(entry?.Display, zoomDependentScaleMode);
                if (d != null)
                {
                    var size = d.ToWorldSize(legende);
                    // Entries with zero or negative world size are skipped and get no chart.
                    if (size <= 0)
                    {
                        continue;
                    }

                    var vsp = new ValueSizePair();
                    vsp.Size = size;
                    vsp.Label = entry.Label;

                    // Entry types other than these two leave Value at its default of 0, so the
                    // zero check below drops them.
                    switch (entry)
                    {
                        case IntervalClassEntry interval:
                            if (interval.To != null)
                            {
                                vsp.Value = interval.To.ForceToDouble(cd.DataType);
                            }
                            else
                            {
                                // An open top interval (To is null) borrows the data maximum as
                                // its sample value; with no statistics it becomes NaN.
                                if (cd.Statistics?.Maximum != null)
                                {
                                    vsp.Value = (cd.Statistics?.Maximum).ForceToDouble(cd.DataType);
                                }
                                else
                                {
                                    vsp.Value = double.NaN;
                                }
                            }
                            break;
                        case DiscreteClassEntry _discreteClassEntry:
                            if (_discreteClassEntry.Value != null)
                            {
                                vsp.Value = _discreteClassEntry.Value.ForceToDouble(cd.DataType);
                            }
                            else
                            {
                                vsp.Value = double.NaN;
                            }
                            break;
                    }

                    // Entries whose value is exactly 0 are dropped. NaN is not equal to 0, so NaN
                    // entries are kept, and later they force labels to be shown.
                    if (vsp.Value == 0)
                    {
                        continue;
                    }

                    yield return vsp;
                }
            }
        }

        /// <summary>
        /// Maps a value from the hit-info callback back to the classification entry it came from,
        /// using the same rules as the classification GetValueSizePairs.
        /// </summary>
        private static ILegendListEntry GetEntryForValue(ClassificationDescription cd, double value)
        {
            foreach (var entry in cd.Entries)
            {
                switch (entry)
                {
                    // Entries are tested in order and the first match wins. The maximum case
                    // matches only the open interval entry. The comparison is exact,
                    // so it relies on the same ForceToDouble conversion used when the values were
                    // built. A NaN value never matches and gives null.
                    case IntervalClassEntry intervalEntry when intervalEntry.To != null && value == intervalEntry.To.ForceToDouble(cd.DataType):
                    case IntervalClassEntry maxEntry when maxEntry.To == null && cd.Statistics?.Maximum != null && value == (cd.Statistics?.Maximum).ForceToDouble(cd.DataType):
                        return entry;
                    case DiscreteClassEntry discrEntry when value == discrEntry.Value.ForceToDouble(cd.DataType):
                        return entry;
                }
            }

            return null;
        }

        /// <summary>
        /// In manual mode the user's collection is left alone; otherwise it receives the drawn
        /// values. On the size calculation path this repeats what GetValueSizePairs already stored,
        /// and on the classification path it is the only write.
        /// </summary>
        private void UpdateManualSampleValues(IEnumerable<ValueSizePair> sampleValues)
        {
            if (LegendSampleValueMode.IsManual())
            {
                return;
            }

            ManualSampleValues.SetValues(sampleValues.Select(sv => sv.Value));
            ManualSampleValues.SetDefaultLabels(SampleValueCollection.SetDefaultLabelsModes.ChangeOnlyIfInvalid);
        }

        /// <summary>
        /// Inititializes default values in the description, where possible
        /// </summary>
        /// <param name="description">Legend description.</param>
        /// <param name="mode">Mode.</param>
        public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
        {
        }

        /// <summary>
        /// Diese Methode wird aufgerufen, wenn sich die Schriftart von der des Elternelements geändert hat.
        /// </summary>
        public override void ParentFontChanged()
        {
            base.ParentFontChanged();

            // Keeps the drawn component's font and text colour in step with the legend, since
            // InternalInsertChartSizeBox sets them only when it creates the component.
            var diagramm = DiagramSizesComponent;
            if (diagramm != null && Legende != null)
            {
                diagramm.Font = Legende.Font;
                diagramm.TextColor = Legende.TextColor;
            }
        }

        /// <summary>
        /// Provides default initialization for Legende control
        /// </summary>
        protected override void InitializeLegend()
        {
            base.InitializeLegend();
        }

        /// <summary>
        /// Returns a serialization clone of the description's chart, so settings made on the legend
        /// stay off the description's chart. Null input, a description without a chart, or a chart
        /// that is not a BaseOneDimChart (which TraceHelper.Assert reports) all yield the shared
        /// fallback pie itself, not a copy.
        /// </summary>
        private static BaseOneDimChart GetChart(SizeCalculationDescription desc)
        {
            var ascsd = desc as ChartSizeCalculationDescription;
            if (ascsd != null)
            {
                var obcChart = ascsd.Chart as BaseOneDimChart;
                TraceHelper.Assert(obcChart != null, false);
                if (obcChart != null)
                {
                    var diagramm = obcChart.CloneBySerialization();
                    return diagramm;
                }
            }

            return _ersatzChart ?? (_ersatzChart = new SimplePie());
        }

        #region LegendOwnerElement Member

        /// <summary>
        /// Writes the value of the element.
        /// </summary>
        /// <param name="writer">Xml writer to be used.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // This class's attributes come before the base class output; the brush and the sample
            // value collection follow as elements.
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("ShowBeschriftungNull", ShowBeschriftungNull);
            helper.WriteAttributeString("LabelSuffix", LabelSuffix);
            helper.WriteEnumValue<LegendSampleValueModes>("LegendSampleValueMode", LegendSampleValueMode);
            helper.WriteEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling", PseudoValueLabelling);
            helper.WriteBaseClass(base.WriteXml);
            helper.Write("NeutralBrush", NeutralBrush);
            // The type attribute is omitted because ReadXml reads this element into the existing
            // collection through a custom handler rather than creating an object.
            helper.Write("ManualSampleValues", ManualSampleValues, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
        }

        /// <summary>
        /// Reads the value of the element.
        /// </summary>
        /// <param name="reader">Xml reader to be used.</param>
        public override void ReadXml(XmlReader reader)
        {
            // Attributes are read first. The element handlers for NeutralBrush and
            // ManualSampleValues are registered before ReadElements, which processes the element
            // content together with the base class.
            var helper = new LTXmlReaderHelper(reader);
            ShowBeschriftungNull = helper.GetAttribute("ShowBeschriftungNull", ShowBeschriftungNull);
            LabelSuffix = helper.GetAttribute("LabelSuffix", LabelSuffix);
            // The field is set directly, bypassing change events and RaiseRebuildRequired. A
            // missing attribute yields Manual, not the field's initial default, so the stored or
            // legacy values are kept as manual values.
            m_legendSampleValueMode = helper.GetEnumValue("LegendSampleValueMode",
                LegendSampleValueModes.Manual);
            PseudoValueLabelling = helper.GetEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling");

            // Runs before the elements are read, so legacy values are added to the collection
            // before any ManualSampleValues element is processed.
            HandleOldStyleSampleValues(helper);

            helper.ReadDelayed("NeutralBrush", af => NeutralBrush = af);
            // The handler is bound to the collection instance that exists now, so the element is
            // read into that instance.
            helper.AddCustomHandler("ManualSampleValues", ManualSampleValues.ReadXml);
            helper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Converts the three legacy attributes MinVal, MidVal and MaxVal into manual sample
        /// values. double.MaxValue marks a missing attribute, and nothing is added unless all three
        /// are present. For example, 10, 50 and 100 become three definitions in that order, and
        /// ClearEmptyValues runs afterwards.
        /// </summary>
        private void HandleOldStyleSampleValues(LTXmlReaderHelper ltReader)
        {
            var bOldStyleSampleValuesMin = ltReader.GetAttribute("MinVal", double.MaxValue);
            var bOldStyleSampleValuesMid = ltReader.GetAttribute("MidVal", double.MaxValue);
            var bOldStyleSampleValuesMax = ltReader.GetAttribute("MaxVal", double.MaxValue);

            if (bOldStyleSampleValuesMax == double.MaxValue || bOldStyleSampleValuesMid == double.MaxValue ||
                bOldStyleSampleValuesMin == double.MaxValue)
            {
                return;
            }

            ManualSampleValues.Add(new SampleValueDefinition { Value = bOldStyleSampleValuesMin });
            ManualSampleValues.Add(new SampleValueDefinition { Value = bOldStyleSampleValuesMid });
            ManualSampleValues.Add(new SampleValueDefinition { Value = bOldStyleSampleValuesMax });

            ManualSampleValues.ClearEmptyValues();
        }

        #endregion

        /// <summary>
        /// Gets/sets whether the zero line of the diagram shall be labelled.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes("NulllinieBeschriften")]
        public bool ShowBeschriftungNull
        {
            get { return m_bShowBeschriftungNull; }
            set
            {
                // Equal values are a no-op with no events. Display settings like this one call
                // InvalidateChildElements, while the sample value settings call
                // RaiseRebuildRequired.
                if (object.Equals(ShowBeschriftungNull, value))
                    return;
                RaisePropertyChanging("ShowBeschriftungNull");
                m_bShowBeschriftungNull = value;
                RaisePropertyChanged("ShowBeschriftungNull");

                InvalidateChildElements();
            }
        }

        /// <summary>
        /// Returns true, if property <see cref="ShowBeschriftungNull" /> has an affect
        /// on the diagram represented by the given description.
        /// </summary>
        /// <param name="description">
        /// A legend description, whose diagram shall be shown in a legend. Because
        /// some properties are only available in some specialized
        /// <see cref="ILegendDescription" />, the description can be cast to this
        /// specialized description, which must match the Diagram type used in
        /// the given description.
        /// </param>
        /// <returns>
        /// <c>true</c> if this property has an effect, <c>false</c> otherwise.
        /// </returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public static bool ShowBeschriftungNullPropertyHasEffect(ILegendDescription description)
        {
            // A description that is not a SizeCalculationDescription gives null here, so the
            // fallback pie is tested. A classification description is therefore judged by the
            // SimplePie.
            var chart = GetChart(description as SizeCalculationDescription);
            return chart != null && DiagramSizes.ShowBeschriftungNullPropertyHasEffect(chart);
        }

        /// <summary>
        /// Returns true if the LegendBuilder's <see cref="LabelSuffix"/> property must be displayed.
        /// Used by AnalysisLegendBuilders only.
        /// </summary>
        /// <param name="description">
        /// Description for which <see cref="LegendBuilder"/> shall be creaed.
        /// </param>
        /// <returns>
        /// <c>true</c> if the LegendBuilder's <see cref="LabelSuffix"/> property must be displayed,
        /// otherwise <c>false</c>.
        /// </returns>

        public static bool ShowLabelSuffix(ILegendDescription description)
        {
            // True only for a chart size description with a chart, so classification descriptions
            // never show the suffix property.
            var sizeCalcDesc = description as ChartSizeCalculationDescription;
            return sizeCalcDesc?.Chart != null;
        }

        /// <summary>
        /// Gets/sets the text, which shall be appended to those diagram
        /// value entries in a legend.
        /// Applies to <see cref="LegendContents.Diagram"/> only.
        /// </summary>
        [LTPropertyRes("Einheit")]
        public string LabelSuffix
        {
            get { return m_labelSuffix; }
            set
            {
                if (object.Equals(LabelSuffix, value))
                    return;
                RaisePropertyChanging("LabelSuffix");
                m_labelSuffix = value;
                RaisePropertyChanged("LabelSuffix");

                InvalidateChildElements();
            }
        }

        /// <summary>
        /// Gibt die default Bürstenfarbe für die Darstellung der Legende an.
        /// Applies to all <see cref="LegendContents"/> that are not continuous.
        /// </summary>
        [CategoryRes("Darstellung")]
        [LTPropertyRes("Symbolfuellung")]
        [Editor(typeof(BrushEditor), typeof(Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush NeutralBrush
        {
            get { return m_neutralBrush; }
            set
            {
                // Besides invalidating, the new brush is pushed straight onto an existing
                // component.
                if (object.Equals(NeutralBrush, value))
                    return;

                RaisePropertyChanging("NeutralBrush");
                m_neutralBrush = value;
                RaisePropertyChanged("NeutralBrush");

                if (DiagramSizesComponent != null)
                    DiagramSizesComponent.Brush = value;

                InvalidateChildElements();
            }
        }

        /// <summary>
        /// Sets or gets the color, that is used to represent a feature, that
        /// has been evaluated to NaN for windowed diagrams.
        /// </summary>
        public Brush DefaultBrush
        {
            get { return m_defBrush; }
            set
            {
                // Compares against the field, which is the same value the getter returns.
                if (object.Equals(m_defBrush, value))
                    return;

                RaisePropertyChanging("DefaultBrush");
                m_defBrush = value;
                RaisePropertyChanged("DefaultBrush");

                InvalidateChildElements();
            }
        }

        #region ISampleValuesSupport Members

        /// <summary>
        /// Sets or gets which diagram values to be used by LegendBuilders to render sample diagrams.
        /// </summary>
        [CategoryRes("Inhalt")]
        [LTPropertyRes("Beispielwerte")]
        [TypeConverter(typeof(LegendSampleValueModesReadOnlyConverter))]
        [Editor(typeof(LegendSampleValueModesEditor), typeof(Drawing.Design.LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public LegendSampleValueModes LegendSampleValueMode
        {
            get => m_legendSampleValueMode;
            set
            {
                // Changing the mode changes which values are drawn, so a full rebuild is requested
                // rather than an invalidation.
                if (m_legendSampleValueMode == value)
                    return;
                RaisePropertyChanging(nameof(LegendSampleValueMode));
                m_legendSampleValueMode = value;
                RaisePropertyChanged(nameof(LegendSampleValueMode));

                RaiseRebuildRequired();
            }
        }

        /// <summary>
        /// Named in the Condition of the Werte attribute below, so the collection is offered only
        /// in manual mode.
        /// </summary>
        private bool ShowSampleValues => LegendSampleValueMode.IsManual();

        [CategoryRes("Inhalt")]
        [LTPropertyRes("Werte", Condition = nameof(ShowSampleValues))]
        [TypeConverter(typeof(SampleValueCollectionTypeConverter))]
        [Editor(typeof(SampleValueCollectionEditor), typeof(Drawing.Design.LTTypeEditor))]
        [DataMember(Name = "ManualSampleValues")]
        public SampleValueCollection ManualSampleValues
        {
            get => m_manualSampleValues;
            set
            {
                // Only replacing the instance raises events; edits made inside the same collection
                // do not pass through this setter.
                if (ReferenceEquals(m_manualSampleValues, value))
                    return;
                RaisePropertyChanging(nameof(ManualSampleValues));
                m_manualSampleValues = value;
                RaisePropertyChanged(nameof(ManualSampleValues));

                RaiseRebuildRequired();
            }
        }

        [CategoryRes("Inhalt")]
        [LTPropertyRes("PseudoValueLabelling", Condition = "Stetig")]
        [TypeConverter(typeof(PseudoValueLabellingModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DataMember(Name = "SampleValueLabellingMode")]
        public PseudoValueLabellingModes PseudoValueLabelling
        {
            get => m_pseudoValueLabelling;
            set
            {
                // Changing the labelling mode changes which labels the component gets, so it
                // requests a rebuild.
                if (PseudoValueLabelling == value)
                    return;
                RaisePropertyChanging(nameof(PseudoValueLabelling));
                m_pseudoValueLabelling = value;
                RaisePropertyChanged(nameof(PseudoValueLabelling));

                RaiseRebuildRequired();
            }
        }

        #endregion

        /// <summary>
        /// Gibt die Anforderungen des LegendBuilders auf eine Legenden-Beschreibung zurück.
        /// </summary>
        /// <param name="descriptionType">Vom LegendBuilder verwendete Beschreibungsklasse.</param>
        /// <returns>Benötigte DescriptionRequirements (ohne TargetRequirements).</returns>
        public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
        {
            // The same requirements apply to every description type.
            return LegendDescriptionRequirements.ContentAndVisualization;
        }

        /// <summary>
        /// Stellt die Legende entsprechend der aktuellen Legendenbeschreibung wieder her.
        ///	</summary>
        /// <param name="description">Legendenbeschreibung.</param>
        public override void Rebuild(ILegendDescription description)
        {
            // Without a legend the call does nothing, so a null description throws only when a
            // legend exists.
            if (Legende == null)
            {
                return;
            }

            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }
            // The conversion runs before the edited-feature check but is used only on the path for
            // descriptions that are not classifications.
            var sizeCalcDesc = GetSizeCalculationDescription(description);

            // EndInit runs in finally even if an insert throws, but SetChildElementsValid and
            // Legende.Rebuild run only after a successful build.
            Legende.BeginInit();
            try
            {
                // The legend is laid out as one centred cell that holds the whole chart component.
                Legende.EnsureColumnCount(1);
                Legende.EnsureRowCount(1);
                Legende.Columns[0].HorizontalAlign = GridCellAlignment.Center;
                Legende.Rows[0].VerticalAlign = GridCellAlignment.Center;

                var ef = description.GetEditedFeature(EditedFeature.Feature);
                // If size is not among the edited features, an error entry is shown instead of
                // charts.
                if ((ef & EditedFeature.Size) != EditedFeature.Size)
                {
                    InsertError();
                }
                else
                {
                    // Classification descriptions take their own path even when a conversion to
                    // size calculation would also be possible, because only that path supplies hit
                    // info mapped to class entries.
                    var classDesc = description as ClassificationDescription;

                    if (classDesc != null)
                    {
                        InsertChartSizeBox(0, 0, classDesc);
                    }
                    else
                    {
                        if (sizeCalcDesc == null)
                        {
                            InsertError();
                        }
                        else
                        {
                            InsertChartSizeBox(0, 0, sizeCalcDesc);
                        }
                    }
                }
            }
            finally
            {
                Legende.EndInit();
            }

            SetChildElementsValid();
            Legende.Rebuild();
        }

        private void InsertChartSizeBox(
            int spalte,
            int zeile, SizeCalculationDescription desc)
        {
            // No hit-info function is passed, so clicks on these charts are not mapped to entries.
            var values = GetValueSizePairs(desc, Legende).ToArray();
            InternalInsertChartSizeBox(spalte, zeile, values, GetChart(desc), desc.Formatter, null);
        }

        private void InsertChartSizeBox(
            int spalte,
            int zeile, ClassificationDescription desc)
        {
            var values = GetValueSizePairs(desc, Legende, ZoomDependentScaleMode).ToArray();
            // Creates the fallback lazily like GetChart; it is cloned later in
            // InternalInsertChartSizeBox.
            if (_ersatzChart == null)
            {
                _ersatzChart = new SimplePie();
            }

            // The callback captures desc and maps a clicked sample value to its entry;
            // GetEntryForValue gives null when nothing matches.
            CreateHitInfoFunction createHitInfoFunction = (d =>
                new LegendBuilderHitInfo(desc, GetEntryForValue(desc, d)));

            InternalInsertChartSizeBox(spalte, zeile, values, _ersatzChart, desc.Formatter, createHitInfoFunction);
        }

        /// <summary>
        /// Gets or creates the DiagramSizes component in the cell, attaches a chart that is never
        /// the shared fallback instance, and replaces its values, sizes and labels with the given
        /// pairs. UseGivenSizes makes it draw the precomputed world sizes.
        /// </summary>
        private void InternalInsertChartSizeBox(int spalte, int zeile, ValueSizePair[] valueSizePairs,
            BaseOneDimChart chart, TypeConverter formatter, CreateHitInfoFunction createHitInfoFunction)
        {
            if (Legende == null)
            {
                throw new InvalidOperationException("Legende == null");
            }

            // componentCreated is true only the first time, so border, font and text colour are
            // set once and later changes arrive through ParentFontChanged.
            var chartsizes = Legende.GetSubItem<DiagramSizes>(spalte, zeile, out var componentCreated);
            if (ReferenceEquals(chart, _ersatzChart))
            {
                // The shared fallback chart is copied so that per-legend settings stay local.
                chart = chart.CloneBySerialization();
            }

            // A formatter that is not an IFormatSetting leaves the chart's format setting as it
            // is.
            if (formatter is IFormatSetting setter)
            {
                chart.FormatSetting = setter;
            }

            chartsizes.Chart = chart;
            chartsizes.SampleValues.Clear();
            chartsizes.SampleValues.AddRange(valueSizePairs.Select(_svp => _svp.Value));
            chartsizes.SampleSizes.Clear();
            chartsizes.SampleSizes.AddRange(valueSizePairs.Select(_svp => _svp.Size));
            chartsizes.UseGivenSizes = true;
            chartsizes.SampleLabels.Clear();
            var useLabels = PseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions;
            // Any NaN value also turns labels on, since such a value has no number of its own to
            // show. For example, values 10, NaN and 30 get all three labels even when the mode is
            // not UseDescriptions, and null labels are passed as they are.
            useLabels |= !chartsizes.SampleValues.Where(_d => double.IsNaN(_d)).IsEmpty();
            if (useLabels)
            {
                chartsizes.SampleLabels.AddRange(valueSizePairs.Select(_svp => _svp.Label));
            }

            chartsizes.ShowBeschriftungNull = ShowBeschriftungNull;
            chartsizes.LabelSuffix = LabelSuffix;
            chartsizes.Brush = NeutralBrush;
            chartsizes.TypeConverter = formatter;
            chartsizes.CreateHitInfo = createHitInfoFunction;
            if (componentCreated)
            {
                chartsizes.Border = new Pen(Color.Transparent, 0);
                chartsizes.Font = Legende.Font;	// Bug#6878 OwnerDraw-Font mitziehen
                chartsizes.TextColor = Legende.TextColor;
            }

            Legende.SetChild(spalte, zeile, chartsizes);

            var gridCell = Legende.GetChild(spalte, zeile);

            // Runs after the component is filled; in manual mode it does nothing.
            UpdateManualSampleValues(valueSizePairs);
        }

        /// <summary>
        /// Returns the first DiagramSizes among the legend's children, or null when there is no
        /// legend or no such child.
        /// </summary>
        private DiagramSizes DiagramSizesComponent
        {
            get
            {
                if (Legende == null)
                {
                    return null;
                }
                foreach (WindowlessComponent item in Legende.Childs)
                {
                    if (item is DiagramSizes sizes)
                        return sizes;
                }

                return null;
            }
        }

        LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
        {
            // Hit testing is handed to the chart component found in the legend.
            return DelegateGetHitInfosForPointToChild(pt, DiagramSizesComponent);
        }

        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            // If no component is found, the cast gives null and an empty sequence is returned.
            return ((IHighlightableRegions)DiagramSizesComponent)?.GetHighlightableRegions() ?? new IHighlightableRegion[0];
        }

        /// <summary>
        /// Value may be NaN, Size is in world units from ToWorldSize, and Label may be null.
        /// </summary>
        private class ValueSizePair
        {
            public double Value { get; set; }
            public float Size { get; set; }
            public string Label { get; set; }
        }
    }
}
