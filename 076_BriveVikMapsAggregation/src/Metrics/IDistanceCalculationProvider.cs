/*
 * Declares a factory for distance calculations. Availability, dependencies and the created
 * calculation all depend on the passed context, while caption, ID and result unit do not.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Metrics
{
    public interface IDistanceCalculationProvider
    {
        IDistanceCalculation CreateDistanceCalculation(IDistanceCalculationContext context);

        string GetCaption();
        DistanceCalculationProviderAvailabilities GetAvailability(IDistanceCalculationContext context);

        string GetID();
        IEnumerable<string> GetDependecies(IDistanceCalculationContext context);

        DistanceResultUnits ResultUnit { get; }

    }
}
