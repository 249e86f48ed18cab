using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    /// <summary>
    /// A geometry that can be transformed and then reduced to an SKRegion.
    /// </summary>
    public interface IPathOrRegion
    {
        /// <summary>
        /// Apply the given transform
        /// </summary>
        /// <param name="transform">Transform that should be applied.</param>
        /// <returns>New IPathOrRegion object.</returns>
        IPathOrRegion Transform(RegionStepTransform transform);

        /// <summary>
        /// Extract the SKRegion object.
        /// </summary>
        /// <returns>The SKRegion object.</returns>
        SKRegion ExtractRegion();
    }
}
