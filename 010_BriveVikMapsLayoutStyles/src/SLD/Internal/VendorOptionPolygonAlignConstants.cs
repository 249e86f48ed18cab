/*
 * String values for the polygonAlign vendor option: manual, ortho and mbr.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal static class VendorOptionPolygonAlignConstants {
        public const string Manual = "manual";
        public const string Ortho = "ortho";
        public const string Mbr = "mbr";
    }
}
