using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal;

/// <summary>
/// Helpers to take regions and paths apart into plain path elements (verb name and points).
/// </summary>
internal static class DumpHelper
{
    /// <summary>
    /// One path element: the name of its SKPathVerb and its points.
    /// </summary>
    public class PathElement
    {
        public string Verb { get; set; }

        public SKPoint[] Points { get; set; } = new SKPoint[0];
    }

    /// <summary>
    /// The outline of the region as a path.
    /// </summary>
    public static SKPath ToPath(SKRegion region)
    {
        return region.GetBoundaryPath();
    }
}
