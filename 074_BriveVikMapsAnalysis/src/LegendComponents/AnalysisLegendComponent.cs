/*
 * Shows a map analysis legend whose content comes from its legend description source, and turns
 * each new description into warnings and builder resets. When a description arrives,
 * OnGotNewDescription first records a statistics warning, then a slow-build note that is only set
 * without that warning, and InternalGetErrors reports both after the base errors. It also compares
 * the description's edited feature and type with the previous ones and re-initialises the legend
 * builder's defaults when they differ. Icons, alternate descriptions and output measurement
 * changes are passed on to the description source. The analysis and diagram interfaces return the
 * legend provider cast to the matching type.
 */
using System;
using System.Collections.Generic;

using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    [HideChildNodes()]
    public class AnalysisLegendComponent : LegendComponent, IAnalysisBasedLegend, IDiagramBasedLegend, INotifyOutputMeasurementChanged, IIconProvider
    {
        /// <summary>
        /// Limit compared with the connector's LastMillis; a value above it raises an info item. It
        /// is static and public, so changing it affects every instance.
        /// </summary>
        public static Int64 LongDurationWarningAt = 1000;

        /// <summary>
        /// Edited feature and description type of the last description, kept so the next
        /// description can tell whether the builder needs new defaults. An EditedFeature cast to 0
        /// and the "Empty" type both mean nothing has been recorded yet.
        /// </summary>
        private EditedFeature _lastEditedFeature;
        private DescriptionType _lastDescriptionType = new DescriptionType("Empty");
        private ErrorStateItem _statisticsError;
        private ErrorStateItem _longDurationWarning;


        public AnalysisLegendComponent()
        {
        }

        protected virtual BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours GetNonlinearGraphicScaleSizingBehaviour()
        {
            return BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours.ResizeLocation;
        }

        protected override LegendComponentVisibilityController InternalCreateVisibilityController()
        {
            return new BriveVik.Maps.Analysis.LegendComponents.VisibilityControllers.AnalysisLegendVisibilityController(this);
        }

        /// <summary>
        /// Base errors come first, then the statistics warning, then the slow-build note.
        /// CheckLongDurationWarning leaves the note null while the warning is set, so at most one
        /// of the two is added.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            foreach (ErrorStateItem b in base.InternalGetErrors())
            {
                yield return b;
            }

            if (_statisticsError != null)
            {
                yield return _statisticsError;
            }

            if (_longDurationWarning != null)
            {
                yield return _longDurationWarning;
            }
        }

        public string LegendGenericName
        {
            get
            {
                // A histogram builder always gets the histogram name, whatever the description
                // says.
                if (base.LegendBuilder is HistogrammBuilder)
                {
                    return BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.LegendBuilders_Resources.Histogramm;
                }

                // Otherwise the current description names the legend; with no description or a
                // null name, the generic legend resource is used.
                return GetCurrentLegendDescription(true, LegendDescriptionRequirements.None)?.GetLegendGenericName() ?? Properties.Resources.Legende;
            }
        }

        /// <summary>
        /// No state of its own is written; the helper wraps the base class's output, and ReadXml
        /// below reads it back the same way.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
            xmlHelper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
            xmlHelper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Histogram, grid matrix and diagram size elements never get the inner border style, even
        /// when the base would apply it.
        /// </summary>
        protected override bool ShouldApplyInnerBordersStyleTo(WindowlessComponent wc)
        {
            if (!base.ShouldApplyInnerBordersStyleTo(wc))
            {
                return false;
            }

            if (wc is BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.HistogrammElement)
            {
                return false;
            }

            if (wc is BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrix)
            {
                return false;
            }

            if (wc is BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.DiagramSizes)
            {
                return false;
            }

            return true;
        }

        protected override bool AdaptTextStyleFor(BriveVik.WindowlessComponents.Special.Predefined.ITextualElement te)
        {
            if (!base.AdaptTextStyleFor(te))
            {
                return false;
            }

            // Sample text takes the legend's font and text color directly and then returns false,
            // the same result as when the base rejects an element.
            if (te is BriveVik.Maps.Analysis.LegendComponents.Special.Common.SampleTextElement ste)
            {
                ste.ApplyParentFont(Font, TextColor);
                return false;
            }

            return true;
        }

        protected override void OnGotNewDescription(ILegendDescription description, LegendDescriptionRequirements legendDescriptionRequirements)
        {
            base.OnGotNewDescription(description, legendDescriptionRequirements);

            // The warning is cleared before SetStatisticsError, so a null description also removes
            // an old warning.
            _statisticsError = null;
            if (description != null)
            {
                SetStatisticsError(description, legendDescriptionRequirements);
            }

            // Must run after the statistics check, because it reads _statisticsError to decide
            // whether to add the slow-build note.
            CheckLongDurationWarning();

            if (description != null && this.LegendBuilder != null)
            {
                var feature = description?.GetEditedFeature() ?? EditedFeature.None;
                var descType = description?.DescriptionType ?? new DescriptionType("Empty");

                // On the first description the stored values are seeded with the current ones. The
                // first call therefore re-initialises only if the helper reports a change for
                // identical types.
                if ((int)_lastEditedFeature == 0)
                {
                    _lastEditedFeature = feature;
                }

                if ("Empty" == _lastDescriptionType.ToString())
                {
                    _lastDescriptionType = descType;
                }

                // Example: the last description edited feature A and the new one edits B, so
                // InitDefaults runs with Visible. A type change triggers it only when the helper
                // says the new type needs it.
                if (feature != _lastEditedFeature
                    || AnalysisConnectors.Internal.Helper.ShouldInitBuilderAfterDescriptionChange(_lastDescriptionType, descType)
                ) {
                   this.LegendBuilder.InitDefaults(description, InitDefaultsModes.Visible);
                }

                // Stored after the comparison, so the next description is compared with this one.
                _lastEditedFeature = feature;
                _lastDescriptionType = descType;
            }
        }

        private void SetStatisticsError(ILegendDescription description, LegendDescriptionRequirements legendDescriptionRequirements)
        {
            _statisticsError = null;

            // Without requirements nothing is checked, and no warning is set.
            if (legendDescriptionRequirements == LegendDescriptionRequirements.None)
            {
                return;
            }

            // Only a BaseClassificationDescription whose statistics are not Complete produces the
            // warning; any other description type produces none.
            if (!(description is BaseClassificationDescription bcd)
                || bcd.StatisticsAvailability == StatisticsAvailability.Complete)
            {
                return;
            }

            this._statisticsError = new ErrorStateItem(this, ErrorSeverity.Warning, BaseDiagramComponent_Resources.StatistikUnvollstaendigTitle, BaseDiagramComponent_Resources.StatistikUnvollstaendigDescription);
        }

        private void CheckLongDurationWarning()
        {
            _longDurationWarning = null;

            if (_statisticsError != null)
            {
                // if there is a previous error, do not display this warning.
                return;
            }

            // Only a ComponentLegendConnector source reports a build time; other sources never get
            // the note.
            if (this.LegendDescriptionSource is AnalysisConnectors.ComponentLegendConnector lds)
            {
                if (lds.LastMillis > LongDurationWarningAt)
                {
                    // The text shows whole units of LastMillis/1000, rounded down: 2500 above the
                    // default limit of 1000 gives 2.
                    _longDurationWarning = new ErrorStateItem(this, ErrorSeverity.Info, string.Empty, string.Format(BaseDiagramComponent_Resources.FmtHinweisLangsamerLegendenaufbau, (int)Math.Floor(lds.LastMillis / 1000.0)));
                }
            }
        }

        protected override ILegendDescription GetAlternateDescription(DescriptionType alternateDescriptionType, LegendDescriptionRequirements requirements)
        {
            // The source is cast with as and used without a null check, so the source must
            // implement IAlternateDescription.
            var singleSourceLegende = this.LegendDescriptionSource as IAlternateDescription;

            var alternateSourceLegende = singleSourceLegende.GetAlternateLegendDescription(
                new AlternateLegendDescriptionArgs(requirements, alternateDescriptionType, true)
            );
            return alternateSourceLegende;
        }

        protected override IEnumerable<DescriptionType> GetAlternateDescriptionTypes()
        {
            // Fixed order of the five alternate description types this legend offers.
            yield return SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList;
            yield return ClassificationDescription.DescriptionType_ClassificationDescription;
            yield return ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription;
            yield return SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription;
            yield return UniformDescription.DescriptionType_UniformDescriptionDescription;
        }

        public void NotifyOutputMeasurementChanged()
        {
            // Sources that do not implement the interface are not notified.
            if (this.LegendDescriptionSource is INotifyOutputMeasurementChanged nmc)
            {
                nmc.NotifyOutputMeasurementChanged();
            }
        }

        Analysis IAnalysisBasedLegend.Analyse
        {
            get
            {
                // Null when the legend provider is not an Analysis; the Diagram property below
                // does the same for BaseDiagramComponent.
                return this.LegendProvider as Analysis;
            }
        }

        BaseDiagramComponent IDiagramBasedLegend.Diagram
        {
            get
            {
                return this.LegendProvider as BaseDiagramComponent;
            }
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // Without an icon-providing source the legend has no icon and returns null.
            if (!(this.LegendDescriptionSource is IIconProvider icoProvider))
            {
                return null;
            }

            return icoProvider.GetIcon(args);
        }
    }
}
