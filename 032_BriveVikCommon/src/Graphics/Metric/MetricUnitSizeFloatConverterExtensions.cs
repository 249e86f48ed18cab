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
            // Matched by name: a unit with several names (aliases) prints any of them, so each
            // converter unit's name is looked up in MetricUnit instead.
            foreach (SizeFloatConverterMeasurementUnit result in Enum.GetValues(typeof(SizeFloatConverterMeasurementUnit)))
            {
                MetricUnit named;
                if (Enum.TryParse(result.ToString(), out named) && named == unit)
                    return result;
            }
            throw new ArgumentException("Die Einheit " + unit + " wird hier nicht unterstützt.", "unit");
        }

        public static MetricUnit ToMetricUnit(this SizeFloatConverterMeasurementUnit unit)
        {
            return (MetricUnit)Enum.Parse(typeof(MetricUnit), unit.ToString());
        }
    }
}
