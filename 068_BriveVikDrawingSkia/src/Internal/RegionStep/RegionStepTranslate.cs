/*
 * Stores an x and y shift as a PointF on a step whose Id comes from the shared counter.
 */
using System;
using System.Diagnostics;
using BriveVik.Drawing;

namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    [DebuggerDisplay("Shift = {Shift}")]
    public class RegionStepTranslate : RegionStepBase
    {
        public RegionStepTranslate(float x, float y) => Shift = new PointF(x, y);


        public PointF Shift { get; }


        public override IPathOrRegion DoIt(IPathOrRegion other, bool special = false) =>
            throw new NotImplementedException();
    }
}
