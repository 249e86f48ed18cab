/*
 * Decides whether one coordinates-per-meter scale can stand for a whole rectangle under a spatial
 * reference. It samples the scale at the four corners and averages them. It returns that average
 * only when every corner stays within a tolerance derived from the rectangle size and
 * maxRelativeError, and otherwise returns null.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using System;
using System.Linq;

namespace BriveVik.Maps.Analysis.Common
{
   internal class CoordinatesPerMeterHelper
   {
      public static CoordinatesPerMeter TryGetConstantCoordinatesPerMeter(SpatialReference sr, RectangleF bounds, float maxRelativeError)
      {
         DistanceCalculation.CoordinatesPerMeter[] cpm = new[]
         {
            DistanceCalculation.GetCoordinatesPerMeter(bounds.TopLeft, sr),
            DistanceCalculation.GetCoordinatesPerMeter(bounds.TopRight(), sr),
            DistanceCalculation.GetCoordinatesPerMeter(bounds.BottomLeft(), sr),
            DistanceCalculation.GetCoordinatesPerMeter(bounds.BottomRight, sr),

         };

         CoordinatesPerMeter cpmCenter = new CoordinatesPerMeter()
         {
             DirectionLat = cpm.Select( _c => _c.DirectionLat).Sum() / cpm.Count(),
             DirectionLon = cpm.Select(_c => _c.DirectionLon).Sum() / cpm.Count()
         };

         // Tolerance example: width 2, average longitude factor 0.5 and maxRelativeError 0.01 give
         // a longitude tolerance of 2 × 0.5 × 0.01 = 0.01. The latitude tolerance uses the height
         // in the same way.
         Tuple<double, double> maxErr = new Tuple<double, double>(bounds.Width * cpmCenter.DirectionLon * maxRelativeError, bounds.Height * cpmCenter.DirectionLat * maxRelativeError);

         foreach (var coords in cpm)
         {
            if (Math.Abs(coords.DirectionLon - cpmCenter.DirectionLon) > maxErr.Item1)
            {
               // A single corner outside the tolerance is enough to reject the whole rectangle.
               return null;
            }
            if (Math.Abs(coords.DirectionLat - cpmCenter.DirectionLat) > maxErr.Item2)
            {
               return null;
            }
         }

         return cpmCenter;
      }

   }
}
