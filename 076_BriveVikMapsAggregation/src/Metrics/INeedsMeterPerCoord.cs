/*
 * Internal contract for a settable double scale named MeterPerCoord.
 */
namespace BriveVik.Maps.Aggregation.Metrics
{
  internal interface INeedsMeterPerCoord
  {
    double MeterPerCoord { get; set; }

  }
}
