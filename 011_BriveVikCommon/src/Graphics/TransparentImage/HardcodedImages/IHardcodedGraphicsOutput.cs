/*
 * Draws a built-in shape of a given size at one point or at several points with a brush and pen,
 * and exposes a Ratio value.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages {
    public interface IHardcodedGraphicsOutput {
        void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p);

        void DrawMultiple(IGraphics g, SizeF size, IEnumerable< PointF > mittelpunkte, Brush br, Pen p);

        float Ratio
        {
            get;
        }
    }
}
