/*
 * String values for the graphic-resize vendor option: none, proportional and stretch.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal static class VendorOptionGraphicsResizeConstants {
        public const string None = "none";
        public const string proportional = "proportional";
        public const string Stretch = "stretch";
    }
}
