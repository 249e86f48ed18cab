/*
 * Holds two per-meter scale factors, one along latitude and one along longitude.
 */
namespace BriveVik.Maps.Analysis.Common
{
   public class CoordinatesPerMeter
   {
      public double DirectionLat { get; set; }
      public double DirectionLon { get; set; }
   }
}
