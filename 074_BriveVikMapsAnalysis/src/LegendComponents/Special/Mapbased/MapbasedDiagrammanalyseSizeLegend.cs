using BriveVik.Charts;
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using System;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Sizelegende bei Diagrammanalysen.
    /// </summary>
    public class MapbasedDiagrammanalyseSizeLegend : TypedDiagramSizeLegendComponent<Diagrammanalyse>
    {
        /// <summary>
        /// Each entry keeps its index. Values that do not convert to a finite double become null,
        /// so positions stay aligned with kd.
        /// </summary>
        private double?[] ToDoubleArray(IKeyData kd)
        {
            double?[] dResult=new double?[kd.Length];
            for(int i=0;i<kd.Length;i++)
            {
                double d;
                if(LTConvert.TryToFiniteDouble(kd[i],out d))
                    dResult[i]=d;
                else
                    dResult[i]=null;
            }

            return dResult;
        }

        /// <summary>
        /// Funktion liefert mögliche zu zeigenden Messwerte.
        /// </summary>
        /// <param name="d1">Der kleinste komplett sichtbare Messwert.</param>
        /// <param name="d2">Der mittlere Messwert.</param>
        /// <param name="d3">Der größte komplett sichtbare Messwert</param>
        /// <returns>True falls ein nicht leerer Messbereich bestimmt wurde. Falls false geliefert wird,
        /// enthalten die drei Ausgabeparameter nur Defaultwerte.</returns>
        protected override bool GetSampleValues(out double d1,out double d2,out double d3)
        {
            double dResultLower=NoValue;
            // Double.MinValue is the most negative finite double, so the first finite Max result
            // replaces it.
            double dResultUpper=Double.MinValue;

            int n=m_analyse.ObjectCount;

            // These defaults are what the out parameters hold whenever false is returned.
            d1=0;d2=0.5;d3=1; // Defaultwerte, falls alles schief geht.

            // No objects or no base table means there is no measurement range to derive.
            if(n<=0 || m_analyse.BaseTable==null) // Nichts zu tun
                return false;

            // Only one-dimensional charts supply the min/max samples this method needs. Any other
            // chart throws.
            if(!(m_analyse.Chart is BaseOneDimChart))
                throw new Exception("Function supports only BaseOneDimChart");

            for(int i=0;i<n;i++)
            {
                IKeyData kd=m_analyse.GetData(m_analyse.ObjectID(i));
                // Objects without data, and charts that return no min/max for them, contribute
                // nothing to the range.
                if(kd==null)
                    continue;
                double?[] dValues=ToDoubleArray(kd);
                BaseOneDimChart.ChartSizeSampleMinMaxValues cssmmv=(m_analyse.Chart as BaseOneDimChart).GetChartSizeSampleMinMaxValues(dValues);
                if(cssmmv!=null)
                {
                    dResultLower=Math.Min(cssmmv.SmallestChartValue,dResultLower);
                    dResultUpper=Math.Max(cssmmv.LargestChartValue,dResultUpper);
                }
            }
			
            // If either bound is still at its sentinel, no object contributed and the defaults
            // stand.
            if(dResultLower==NoValue || dResultUpper==Double.MinValue)
                return false;

            // The sample value mode derives the three legend values from the overall lower and
            // upper bounds.
            this.LegendSampleValueMode.CalcValues(dResultLower,dResultUpper,out d1,out d2,out d3);
            return true;
        }

        /// <summary>
        /// Returns the multiline chart or null if not supported by chart.
        /// </summary>
        protected override IMultiChart MultiChart
        {
            // Null when no analysis is set.
            get { return m_analyse?.Chart; }
        }
    }
}
