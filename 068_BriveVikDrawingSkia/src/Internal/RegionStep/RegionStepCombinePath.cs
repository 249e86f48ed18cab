/*
 * Combines a stored path with the prior step's result using a combine mode. If the prior result is
 * a set-path step, the two paths are merged, either by a direct path boolean operation in special
 * mode or through Skia regions whose boundary is turned back into a path. Otherwise both sides
 * become regions, and the region operation gives a set-region result. The region form of the
 * stored path is built once and cached.
 */
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;
using System;
using System.Diagnostics;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Internal;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    [DebuggerDisplay("Combine Path = {Path.Bounds} {CombineMode} IsRect = {Path.IsRect}")]
    public class RegionStepCombinePath : RegionStepCombine
    {
        /// <summary>
        /// Region form of Path, built on first use by ToRegion and reused afterwards.
        /// </summary>
        SKRegion _region;


        public RegionStepCombinePath(SKPath path, CombineMode combineMode) : base(combineMode) => Path = path;


        public SKPath Path { get; }


        IPathOrRegion Combine(IPathOrRegion other, bool special)
        {
            // Path merging needs a path on both sides; every other input takes the region route
            // below.
            if (Path != null && other is RegionStepSetPath setPath && setPath.Path != null)
            {
                // Special mode, which MergeAllSteps uses, merges the two paths with one path
                // operation and skips region conversion.
                if (special)
                {
                    var onePath = setPath.Path.Op(Path, CombineMode.ToSkia2());
                    return new RegionStepSetPath(onePath);
                }

                return CombinePaths(setPath.Path, Path, CombineMode.ToSkia());
            }

            // The prior region is copied before Op, so the prior step's region object is left
            // unmodified; a missing region starts from an empty one.
            var skRegion = other.ExtractRegion() is { } region ? new SKRegion(region) : new SKRegion();
            _ = skRegion.Op(ToRegion(), CombineMode.ToSkia());
            return new RegionStepSetRegion(skRegion);
        }


        static IPathOrRegion CombinePaths(SKPath path1, SKPath path2, SKRegionOperation combineMode)
        {
            if (path1 == null)
            {
                throw new ArgumentNullException("path1");
            }

            if (path2 == null)
            {
                throw new ArgumentNullException("path2");
            }

            // Only the right and bottom edges count, so the largest coordinate is fitted into
            // 16384. For example, a right edge at 32768 gives xScale 2: the paths are scaled by
            // 0.5 and the result by 2.
            float height = Math.Max(path1.Bounds.Bottom, path2.Bounds.Bottom);
            float width = Math.Max(path1.Bounds.Right, path2.Bounds.Right);
            float xScale = width > 16384 ? width / 16384 : 1;
            float yScale = height > 16384 ? height / 16384 : 1;

            // huge paths break skia region operations, so scale them down
            SKMatrix matrixSkia = SKMatrix.Identity;
            SKMatrix matrixWpInverted = SKMatrix.Identity;
            if (xScale != 1 || yScale != 1)
            {
                matrixSkia = SKMatrix.CreateScale(xScale, yScale);
                matrixWpInverted = SKMatrix.CreateScale(1 / xScale, 1 / yScale);
            }

            using var scaled1 = new SKPath(path1);
            if (!matrixWpInverted.IsIdentity)
            {
                scaled1.Transform(matrixWpInverted);
            }

            using var rgnScaled1 = new SKRegion(scaled1);

            using var scaled2 = new SKPath(path2);
            if (!matrixWpInverted.IsIdentity)
            {
                scaled2.Transform(matrixWpInverted);
            }

            using var rgnScaled2 = new SKRegion(scaled2);
            if (!rgnScaled1.Op(rgnScaled2, combineMode))
            {
                // not sure if that's correct but nothing would be left->empty result
                return new RegionStepSetPath(new SKPath());
            }

            var rgnPath = rgnScaled1.GetBoundaryPath();
            // The region boundary can contain nested outlines, and even-odd fill keeps enclosed
            // outlines as holes.
            rgnPath.FillType = SKPathFillType.EvenOdd;

            TraceHelper.Assert(rgnPath != null, "rgnScaled.GetBoundaryPath() returned null");
            if (!matrixSkia.IsIdentity)
            {
                rgnPath.Transform(matrixSkia);
            }

            return new RegionStepSetPath(rgnPath);
        }


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) => Combine(other, special);


        SKRegion ToRegion() => _region ??= Path.ToRegion();
    }
}
