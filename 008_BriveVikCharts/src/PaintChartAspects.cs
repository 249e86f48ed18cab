/*
 * Flag set choosing which chart parts to paint; PaintAll and All set every bit.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.Charts
{
    [Flags()]
    public enum PaintChartAspects : uint
    {
        PaintChart = 0x00000001,
        PaintShadow = 0x00000002,

        PaintAll = 0xFFFFFFFF,

        /// <summary>
        /// Same as PaintAll.
        /// </summary>
        All = PaintAll
    }
}
