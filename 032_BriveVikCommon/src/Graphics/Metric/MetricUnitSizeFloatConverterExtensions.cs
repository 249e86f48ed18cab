using System;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// Maps MetricUnit to the unit enum of SizeFloatConverter and back; both name the same units.
    /// </summary>
    public static class MetricUnitSizeFloatConverterExtensions
    {
        public static SizeFloatConverterMeasurementUnit ToSizeFloatConverterMeasurementUnit(this MetricUnit unit)
        {
            SizeFloatConverterMeasurementUnit result;
            if (!Enum.TryParse(unit.ToString(), out result))
                throw new ArgumentException("Die Einheit " + unit + " wird hier nicht unterstützt.", "unit");
            return result;
        }

        public static MetricUnit ToMetricUnit(this SizeFloatConverterMeasurementUnit unit)
        {
            return (MetricUnit)Enum.Parse(typeof(MetricUnit), unit.ToString());
        }
    }
}
