/*
 * Adds the combine mode that the path and region combine steps use when merging into the prior
 * result.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    public abstract class RegionStepCombine : RegionStepBase
    {
        protected RegionStepCombine(CombineMode combineMode) => CombineMode = combineMode;


        public CombineMode CombineMode { get; }
    }
}
