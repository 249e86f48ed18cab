/*
 * Bundles a size value with its unit and a metric for one size conversion. The constructor fixes
 * the value and the unit, while the metric can be replaced later.
 */
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    public class StyleSizeConversionArgs
    {
        public StyleSizeConversionArgs(float value, Units unit, IMetric metric)
        {
            Value = value;
            Unit = unit;
            Metric = metric;
        }

        public float Value { get; private set; }

        public Units Unit { get; private set; } = Units.World;

        public IMetric Metric { get; set; }
    }
}
