/*
 * Maps each ScaleUnit to the MetricUnit that ScaleBar uses for length conversion; any value
 * without a case falls back to Meter.
 */
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
  {
  public static class ScaleUnitExtensions
    {
    public static MetricUnit ToMetricUnit (this ScaleUnit scaleUnit)
      {
      switch (scaleUnit)
        {
        case ScaleUnit.Meter:
          return MetricUnit.Meter;
        case ScaleUnit.Kilometer:
          return MetricUnit.Kilometer;
        case ScaleUnit.Meilen:
          return MetricUnit.Miles;
        case ScaleUnit.Yards:
          return MetricUnit.Yards;
        default:
          return MetricUnit.Meter;
        }
      }
    }
  }
