/*
 * Builds legend descriptions for chart analyses by delegating to ChartDescriptionSupport with the
 * analysis's chart and the edited feature. Size legends get extra handling: the description's F
 * factor is scaled to the real output size, and for one-dimensional charts the smallest and
 * largest chart values from GetDataForChart are attached as complete statistics. Both data hooks
 * return null here, so statistics appear only when a subclass supplies data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Charts;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using static BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport.ChartDescriptionSupport;
namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal
{
    internal class ChartAnalysisLegendDescriptionProvider : IInternalLegendDescriptionProvider
    {
        public ChartAnalysisLegendDescriptionProvider(IDiagramAnalysis analyse, EditedFeature editedFeature)
        {
            // A null analysis is rejected here; the feature is not checked, and callers can query
            // IsSupported, which defers to the chart support.
            if (analyse == null)
                throw new ArgumentNullException("analyse");
            Diagrammanalyse = analyse;
            EditedFeature = editedFeature;
        }

        public bool IsSupported(EditedFeature ef)
        {
            return AnalysisLegendDescriptionSupport.ChartDescriptionSupport.IsSupported(ef);
        }

        public IDiagramAnalysis Diagrammanalyse { get; private set; }

        public EditedFeature EditedFeature { get; private set; }

        public DescriptionType GetLegendDescriptionType()
        {
            var result = AnalysisLegendDescriptionSupport.ChartDescriptionSupport.GetLegendDescriptionType(Diagrammanalyse?.Chart, EditedFeature);
            return result;
        }

        public ILegendDescription GetLegendDescription(LegendDescriptionRequirements requirements)
        {
            var context = SizingContextHelper.GetSizingContext(Diagrammanalyse as Analysis);
            var description = GetDescription(Diagrammanalyse?.Chart, EditedFeature, context);
            // Only a SizeCalculationDescription for the size feature is rescaled and given
            // statistics; any other description is returned exactly as the support produced it.
            if (description is SizeCalculationDescription &&
                EditedFeature == EditedFeature.Size)
            {
                var scd = (SizeCalculationDescription) description;
                ScaleToRealOutputSizes(scd);
                var oneDimChart = Diagrammanalyse?.Chart as BaseOneDimChart;
                if (oneDimChart != null && DetectMinMaxData(oneDimChart, out var dMin, out var dMax))
                {
                    scd.Statistics = new CommonStatistics {Minimum = dMin, Maximum = dMax};
                    scd.StatisticsAvailability = StatisticsAvailability.Complete;
                }
            }

            return description;
        }

        protected void ScaleToRealOutputSizes(SizeCalculationDescription scd)
        {
            var reaProp = Diagrammanalyse as Analysis;
            var factor = Helper.GetScaleToRealOutputSizeFactor(reaProp);
            // ReSharper disable once CompareOfFloatsByEqualityOperator
            if (factor == 1)
                return;
            // A factor of 1 leaves F unchanged; a factor of 2 doubles it.
            scd.F *= factor;
        }

        private bool AllDataAreEmpty(int n)
        {
            // Returns false when there is no data, and true only when every item is null or
            // DBNull.
            var data = GetDataForChartPart(n);
            if (data == null)
                return false;
            var b = data.Cast<object>().All(_w => _w.IsNullOrDBNull());
            return b;
        }

        protected virtual IEnumerable GetDataForChartPart(int n)
        {
            return null;
        }

        protected virtual IEnumerable<double?[]> GetDataForChart()
        {
            return null;
        }

        private bool DetectMinMaxData(BaseOneDimChart oneDimChart, out double dMin, out double dMax)
        {
            // The bounds start at the opposite extremes, and each row's sample min and max widens
            // them; rows giving (2,8) and (1,5) yield 1 and 8. If nothing updates them, the method
            // reports false.
            dMin = double.MaxValue;
            dMax = double.MinValue;
            if (oneDimChart == null)
                return false;
            var chartData = GetDataForChart();
            if (chartData == null)
                return false;
            foreach (var srcData in chartData)
                if (srcData != null)
                {
                    var cssmmv = oneDimChart.GetChartSizeSampleMinMaxValues(srcData);
                    if (cssmmv != null)
                    {
                        dMin = Math.Min(cssmmv.SmallestChartValue, dMin);
                        dMax = Math.Max(cssmmv.LargestChartValue, dMax);
                    }
                }

            if (dMin == double.MaxValue || dMax == double.MinValue) return false;
            return true;
        }
    }
}
