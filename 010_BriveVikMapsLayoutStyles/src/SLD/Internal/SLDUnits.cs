/*
 * Two unit kinds: screen pixels, or metres measured on the surface.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal {
    internal enum SLDUnits {
        Pixel,
        MeterOnSurface
    }
}
