/*
 * Converts between world coordinates and physical units. A Metric stores how many world units make
 * up one reference unit and rescales that factor for any requested unit. The extension methods use
 * that factor to turn world values into MetricFloat values and back. When no metric is supplied,
 * they fall back to a factor of 1.
 */
using BriveVik.Common.Graphics;

namespace BriveVik.Common.Graphics.Metric
{
    public class Metric : IMetric
    {
        #region constructors and internal members

        public Metric(float worldPerUnit, MetricUnit referenceUnit)
        {
            _worldPerUnit = worldPerUnit;
            _referenceUnit = referenceUnit;
        }
        private float _worldPerUnit;
        private MetricUnit _referenceUnit;
        #endregion

        #region public methods
        // Converts from a given MetricUnit to World units
        public float WorldPerUnit(MetricUnit metricUnit)
        {
            // The requested unit is passed as the source and the reference unit as the target,
            // which rescales a per-unit factor. For example, with 10 world per cm, asking for Mm
            // treats 10 as millimetres and gives 1 world per mm.
            float wpu = MetricUnitExtensions.ChangeUnit(_worldPerUnit, metricUnit, _referenceUnit);            
            return wpu;
        }

        #endregion
    }

    public static class MetricExtensions
    {
        // Gets the current renderScale2MetricFactor as "Pixels Per Point"
        public static float GetWorldPerPoint(this IMetric metric)
        {
            // With no metric, one point counts as one world unit.
            if (metric == null) return 1.0f;
            return metric.WorldPerUnit(MetricUnit.Pt);
        }

        // Gets the current renderScale2MetricFactor as "Points Per Pixel"
        public static float GetPointPerWorld(this IMetric metric)
        {
            return 1.0f / GetWorldPerPoint(metric);
        }

        public static MetricFloat ToMetricFloat(this IMetric metric, float worldValue, MetricUnit preferredUnit)
        {
            // Dividing by the world-per-unit factor gives the length in the preferred unit: 20
            // world units at 10 world per cm become 2 cm.
            return new MetricFloat(worldValue/(metric?.WorldPerUnit(preferredUnit) ?? 1), preferredUnit);
        }

        public static float FromMetricFloat(this IMetric metric, MetricFloat value)
        {
            MetricUnit unit = value.GetCurrentUnit();
            // The value's own unit is used, so ToScalar returns the stored number without
            // converting it.
            float size = value.ToScalar(unit)*(metric?.WorldPerUnit(unit) ?? 1);
            return size;
        }
    }
}
