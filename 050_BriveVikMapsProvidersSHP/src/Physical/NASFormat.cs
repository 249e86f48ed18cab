/*
 * Registers one shared NAS input format for vector data with the ".xml" extension and geo level
 * 99, whose factory builds a NasPhysicalMap and initializes it through the generic format helper.
 */
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
namespace BriveVik.Maps.Providers.SHP.Physical
{

    // ReSharper disable once InconsistentNaming
    [Licensing.Availability(Licensing.AvailabilityModes.ZoomIn)]
    public class NASFormat : OgrGeoDataFormat
    {
        // ReSharper disable once InconsistentNaming
        public const int GEOLEVEL_NAS = 99;
        public static NASFormat Instance { get; } = new NASFormat();
        private NASFormat() : base("NAS", Maps.Providers.Properties.Resources.NASDateien, "NAS", ".xml", GEOLEVEL_NAS, _args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => (IPhysicalMap)new NasPhysicalMap(), _args), GeoFormatCapabilities.Input | GeoFormatCapabilities.Vector)
        {
        }
    }
}
