/*
 * Carries the parameters of a tile request: the covered area, output scale and service provider
 * are fixed when it is constructed, while the output midpoint and the wait-for-completion flag can
 * be set by callers afterwards.
 */
using System;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
    public class GetTilesArgs
    {
        public GetTilesArgs(IGeoBounds coveredArea, double outputScale, IServiceProvider serviceProvider)
        {
            this.CoveredArea = coveredArea;
            this.ServiceProvider = serviceProvider;
            this.OutputScale = outputScale;
        }

        public IGeoBounds CoveredArea
        {
            get;
            private set;
        }

        public double OutputScale
        {
            get;
            private set;
        }

        public IGeoCoordinate OutputMidpoint
        {
            get;
            set;
        }

        public IServiceProvider ServiceProvider
        {
            get;
            private set;
        }

        public bool WaitForCompletion
        {
            get;
            set;
        }
    }
}
