/*
 * Prepares the providers library: it attaches the application's handler for map instance creation,
 * makes numeric values convert to double, initializes Melrania defaults and installs license
 * factories for isoline and route calculation.
 */
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.Maps.Providers.OgcApi;

namespace BriveVik.Easymap.App.Initialization
{
    class MapsProvidersInitializer
    {
        public MapsProvidersInitializer()
        {
            AssemblyGlobalProperties.PhysicalMapInstanceCreating += EMApplication.PhysicalMapInstanceCreating;
            AssemblyGlobalProperties.ConvertAllNumericTypesToDouble = true;
            GlobalSettings.Current.InitMelraniaDefaults();

            // A factory is installed only if none is set yet, so an earlier assignment wins.
            // License ID and provider name are read each time the factory runs, and the ?. chain
            // gives a null ID when there is no license or license info.
            if (IsolineCalculation.LicenseInitializer == null)
                IsolineCalculation.LicenseInitializer =
                    () => new LicenseInitializer
                    {
                        LicenseId = EMApplication.Current.License?.LicenseInfo?.ID,
                        ProviderName = GlobalSettings.Current.IsolineProvider
                    };

            if (RouteCalculation.LicenseInitializer == null)
                RouteCalculation.LicenseInitializer =
                    () => new LicenseInitializer
                    {
                        LicenseId = EMApplication.Current.License?.LicenseInfo?.ID,
                        ProviderName = GlobalSettings.Current.RoutingProvider
                    };
        }
    }
}
