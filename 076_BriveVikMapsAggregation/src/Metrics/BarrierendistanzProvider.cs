/*
 * Offers barrier distance as a selectable distance calculation, measured in meters and with no
 * dependencies. GetAvailability and Initialize both read the context's root layer as an
 * IBarrierProvider. CreateDistanceCalculation builds a Barrierendistanz and adds to it each
 * barrier layer that is an ILogicalBorderLayer.
 */
using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Geometry;

namespace BriveVik.Maps.Aggregation.Metrics
{
    public class BarrierendistanzProvider : IDistanceCalculationProvider
    {
        public static string ID = "BarrierendistanzProvider";
        public string GetID()
        {
            return ID;
        }


        public string GetCaption()
        {
            return  Metrics_Resources.Barrierendistanz;
        }


        public DistanceCalculationProviderAvailabilities GetAvailability(IDistanceCalculationContext context)
        {
            if (context?.RootLayer == null) return DistanceCalculationProviderAvailabilities.Unavailable;
            var bp = context.RootLayer as IBarrierProvider;
            if (bp == null) return DistanceCalculationProviderAvailabilities.Unavailable;
            // FirstOrDefault returns null both for an empty sequence and when the first entry is
            // null, so either case makes the provider unavailable; later entries are not checked
            // here.
            if (bp.BarrierLayers.FirstOrDefault() == null) return DistanceCalculationProviderAvailabilities.Unavailable;
            return DistanceCalculationProviderAvailabilities.Available;
        }


        public IDistanceCalculation CreateDistanceCalculation(IDistanceCalculationContext context)
        {
            // Availability is not rechecked here: with no root layer or no IBarrierProvider,
            // Initialize returns early and the calculation gets no barriers.
            BaseBarrierendistanz res = new Barrierendistanz();
            Initialize(res, context);
            return res;
        }


        internal static void Initialize(BaseBarrierendistanz bd, IDistanceCalculationContext context)
        {
            if (context?.RootLayer == null) return;
            var bp = context.RootLayer as IBarrierProvider;
            if (bp == null) return;

            foreach (var bl in bp.BarrierLayers)
            {
                // Layers that are not ILogicalBorderLayer are skipped without notice, so a
                // provider can report Available yet add no barriers.
                ILogicalBorderLayer border = bl as ILogicalBorderLayer;
                if(border!=null) bd.AddBarrieren(border);
            }
        }

        public System.Collections.Generic.IEnumerable<string> GetDependecies(IDistanceCalculationContext context)
        {
            yield break;
        }
        public DistanceResultUnits ResultUnit => DistanceResultUnits.Meters;
    }
}
