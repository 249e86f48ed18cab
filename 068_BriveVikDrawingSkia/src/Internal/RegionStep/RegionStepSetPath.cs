/*
 * Holds a fixed path as a step result. As a step it ignores its input and returns itself. It can
 * give a transformed copy of the path, or the path's region, which is converted once and cached.
 */
using System.Diagnostics;
using SkiaSharp;
using BriveVik.Drawing.Skia.Extensions;
using static BriveVik.Drawing.Skia.Extensions.PathConverters;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    [DebuggerDisplay("Set Path = { Path.Bounds}")]
    public class RegionStepSetPath : RegionStepBase, IPathOrRegion
    {
        SKRegion _region;


        public RegionStepSetPath(SKPath path) => Path = path;


        public IPathOrRegion Transform(RegionStepTransform transform)
        {
            if (Path == null)
            {
                return null;
            }

            // Transforms a copy, so this step's path and its cached region stay unchanged.
            var xPath = new SKPath(Path);
            xPath.Transform(transform.Matrix.ToSkia());
            return new RegionStepSetPath(xPath);
        }


        public SKRegion ExtractRegion() => Path != null ? ToRegion() : null;


        SKRegion ToRegion() => _region ??= Path.ToRegion();


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) => this;


        public SKPath Path { get; }
    }
}
