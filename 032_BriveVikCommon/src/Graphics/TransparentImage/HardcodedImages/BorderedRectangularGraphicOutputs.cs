/*
 * Rectangular outputs inherit all drawing from the quadratic bases, bordered or borderless, and
 * only override Ratio to 3/2, that is 1.5.
 */
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Drawing.Extensions;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    public class BorderlessRectangularGraphicOutputs : BorderlessQuadraticGraphicOutputs
    {
        public override float Ratio => 3f / 2f;
    }
    public class BorderedRectangularGraphicOutputs : BorderedQuadraticGraphicOutputs
    {
        public override float Ratio => 3f / 2f;
    }

}
