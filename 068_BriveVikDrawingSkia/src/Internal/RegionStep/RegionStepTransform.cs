/*
 * Applies a matrix to the prior result through that result's own Transform, so path and region
 * results both come back as paths; null input gives null.
 */
using System.Diagnostics;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    [DebuggerDisplay("Transform = {Matrix}")]
    public class RegionStepTransform : RegionStepBase
    {
        public RegionStepTransform(Matrix matrix) => Matrix = matrix;


        /// <summary>
        /// Used when two transforms are merged, so the merged step keeps the later step's Id.
        /// </summary>
        public RegionStepTransform(Matrix matrix, int index) : base(index) => Matrix = matrix;


        public Matrix Matrix { get; }


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) =>
            other != null ? Transform(other) : null;


        IPathOrRegion Transform(IPathOrRegion canBeTransformed) => canBeTransformed.Transform(this);
    }
}
