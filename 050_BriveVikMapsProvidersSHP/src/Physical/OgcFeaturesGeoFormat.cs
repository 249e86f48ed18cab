/*
 * Registers one shared OGC API Features connection format at geo level 120, with no file extension
 * and no capability flags, whose factory builds an OgcFeaturesPhysicalMap.
 */
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
namespace BriveVik.Maps.Providers.SHP.Physical
{

    public class OgcFeaturesGeoFormat : OgrGeoDataFormat
    {
        public static OgcFeaturesGeoFormat Instance { get; } = new OgcFeaturesGeoFormat();
        // ReSharper disable once InconsistentNaming
        public const int GEOLEVEL_OGR_GENERIC = 120;
        /// <summary>
        /// Protected rather than private, so subclasses may build their own instances beside the
        /// shared one.
        /// </summary>
        protected OgcFeaturesGeoFormat()
                : base("OAPIF", "OGR API Features Verbindungen", "OAPIF", (string)null, GEOLEVEL_OGR_GENERIC, args => GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new OgcFeaturesPhysicalMap(), args), GeoFormatCapabilities.None)
        {
        }
    }
}
