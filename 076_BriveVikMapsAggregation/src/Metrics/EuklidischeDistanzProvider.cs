/*
 * Creates EuklidischeDistanz calculations and sets their meter scale from the root layer's
 * projection when one is set.
 */
using System.Collections.Generic;

using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Offers the straight-line distance; it is always available. With a projection on the root
    /// layer the distances are given in meters.
    /// </summary>
    public class EuklidischeDistanzProvider : IDistanceCalculationProvider
    {
        public static string ID = "EuklidischeDistanzProvider";
        public string GetID()
        {
            return ID;
        }


        public string GetCaption()
        {
            return Metrics_Resources.EuklidischeDistanz;
        }


        public DistanceCalculationProviderAvailabilities GetAvailability(IDistanceCalculationContext context)
        {
            // Never Unavailable, so MetricsTypeConverter always lists this calculation.
            return DistanceCalculationProviderAvailabilities.Available;
        }


        public IDistanceCalculation CreateDistanceCalculation(IDistanceCalculationContext context)
        {
            var euklid = new EuklidischeDistanz();
            var rootLayer = context?.RootLayer;
            // A null context, root layer or projection leaves MeterPerCoord at 1. The object cast
            // compares the reference itself and bypasses any == overload.
            if ((object)rootLayer?.ProjectionSettings != null)
            {
                // Inverts the average coordinates per meter at the center point: 0.5 coordinates
                // per meter gives 2 meters per coordinate.
                euklid.MeterPerCoord = 1 / DistanceCalculation.GetCenterpointCoordinatesPerMeter(rootLayer.ParentPlacement, rootLayer.ProjectionSettings).Average;
            }
            return euklid;
        }


        public IEnumerable<string> GetDependecies(IDistanceCalculationContext context)
        {
            // No other calculations are needed.
            yield break;
        }

        public DistanceResultUnits ResultUnit => DistanceResultUnits.Meters;
    }
}
