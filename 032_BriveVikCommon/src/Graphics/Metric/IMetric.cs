using System;

namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// interface for objects having a Size with methods to convert world and metric coordinates
    /// </summary>
    public interface IMetric
    {
        /// <summary>
        /// Convert World Coordinate (pixel) to Unit Size
        /// (usually int, depends on existing enumeration in implementation EShapeMetricUnit
        /// eg: unit size * worldPerUnit=x (pixel))
        /// </summary>
        /// <param name="metricUnit">unit to convert to</param>
        /// <returns>world x per unit</returns>
        Single WorldPerUnit(MetricUnit metricUnit);
    }
}
