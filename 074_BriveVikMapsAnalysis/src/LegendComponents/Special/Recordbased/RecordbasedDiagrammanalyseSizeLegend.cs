/*
 * Size legend for a diagram analysis with a one-dimensional chart. It derives the three sample
 * values the legend draws from the chart's own smallest and largest sample values over all rows of
 * the selected table.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Charts;
using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Common;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    [DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
    public class RecordbasedDiagrammanalyseSizeLegend : TypedDiagramSizeLegendComponent<Diagrammanalyse>
    {
        public RecordbasedDiagrammanalyseSizeLegend()
        {
        }

        /// <summary>
        /// Each row becomes an array of doubles, one per data column, which is handed to the chart.
        /// The overall smallest and largest chart values are then spread into d1, d2 and d3
        /// according to the sample value mode.
        /// </summary>
        protected override bool GetSampleValues(out double d1, out double d2, out double d3)
        {
            double dBig = NoValue;
            double dSmall = double.MinValue;

            int iChartcount = m_analyse.ObjectCount;

            // Defaults, returned together with false when no sample can be computed, for example
            // when there are no rows or no data source.
            d1 = 0;
            d2 = 0.5;
            d3 = 1;

            if (iChartcount <= 0 || m_analyse.DataSource == null)
                return false;

            if (!(m_analyse.Chart is BaseOneDimChart))
                throw new Exception("Function supports only BaseOneDimChart");

            for (int iChart = 0; iChart < iChartcount; iChart++)
            {
                double?[] d = new double?[m_analyse.DataColumnNames.Count];
                for (int i = 0; i < m_analyse.DataColumnNames.Count; i++)
                {
                    try
                    {
                        var c = m_analyse.GeoReferencableSelectedTable.Columns[m_analyse.DataColumnNames[i]];
                        if (c != null)
                        {
                            object value = c.PropertyDescriptor.GetValue(m_analyse.GeoReferencableSelectedTable[iChart]);
                            // Values that cannot be converted become null, and any exception while
                            // reading a column leaves its entry null.
                            d[i] = (double?)LTConvert.ChangeTypeOrReturnNull(value, typeof(double));
                        }
                    }
                    catch 
                    {
                    }
                }

                var typedChart = m_analyse.Chart as BaseOneDimChart;
                var minmax = typedChart.GetChartSizeSampleMinMaxValues(d);

                if (minmax != null)
                {
                    // dBig collects the minimum of all SmallestChartValue and dSmall the maximum
                    // of all LargestChartValue; for row maxima 10 and 8, dSmall ends at 10. Rows
                    // where the chart returns no min/max leave both unchanged.
                    dBig = Math.Min(minmax.SmallestChartValue, dBig);
                    dSmall = Math.Max(minmax.LargestChartValue, dSmall);
                }
            }

            // A value still at its start value means no row delivered a min/max.
            if (dBig == NoValue || dSmall == double.MinValue)
                return false;


            LegendSampleValueModesExtensions.CalcValues(LegendSampleValueMode, dBig, dSmall, out d1, out d2, out d3);

            return true;
        }

        protected override IMultiChart MultiChart
        {
            get { return m_analyse.Chart; }
        }
    }
}
