using System.Diagnostics;
using SkiaSharp;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    [DebuggerDisplay("Combine Region = {Region} {CombineMode}")]
    public class RegionStepCombineRegion : RegionStepCombine
    {
        public RegionStepCombineRegion(SkiaRegion region, CombineMode combineMode) : base(combineMode) =>
            Region = region;


        public SkiaRegion Region { get; }


        /// <summary>
        /// If one side is empty or missing and the other is not, the non-empty side is returned
        /// unchanged, unless the side is empty and the combine mode leaves nothing of the other.
        /// </summary>
        IPathOrRegion Combine(IPathOrRegion other)
        {
            var region = other.ExtractRegion();
            var realizedRegion = Region.Realize();
            if (realizedRegion?.IsEmpty != false && region?.IsEmpty == false)
            {
                return new RegionStepSetRegion(realizedRegion != null && CombineMode is CombineMode.Intersect or CombineMode.Complement or CombineMode.Replace ? new SKRegion() : region);
            }

            if (region?.IsEmpty != false && realizedRegion?.IsEmpty == false)
            {
                return new RegionStepSetRegion(region != null && CombineMode is CombineMode.Intersect or CombineMode.Exclude ? new SKRegion() : realizedRegion);
            }

            // A copy is taken so that Op does not change the region passed in.
            var skRegion = region != null ? new SKRegion(region) : new SKRegion();
            _ = skRegion.Op(realizedRegion, CombineMode.ToSkia());
            return new RegionStepSetRegion(skRegion);
        }


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) => Combine(other);
    }
}
