/*
 * Holds the OGC Symbology Encoding unit-of-measure URI for metres.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal static class UomConstants {
        public const string UomMeters = "http://www.opengeospatial.org/se/units/metre";
    }
}
