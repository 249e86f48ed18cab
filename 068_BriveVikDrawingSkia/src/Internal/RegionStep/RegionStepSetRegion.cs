/*
 * Holds a Skia region as a step result, and as a step it returns itself. Transforming goes through
 * a path built from the region, so the transformed result is a set-path step.
 */
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    public class RegionStepSetRegion : RegionStepBase, IPathOrRegion
    {
        public RegionStepSetRegion(SKRegion region) => Region = region;


        public IPathOrRegion Transform(RegionStepTransform transform)
        {
            var path = DumpHelper.ToPath(Region);
            path.Transform(transform.Matrix.ToSkia());
            return new RegionStepSetPath(path);
        }


        public SKRegion ExtractRegion() => Region;


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) => this;


        public SKRegion Region { get; }
    }
}
