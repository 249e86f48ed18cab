using BriveVik.Drawing;
using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// An "marker" interface. Used to signal that the source is able to assigns its TextStyle if it haves drawn by the CustomLabelTextLayer
    /// </summary>
    public interface IDrawTextWithOwnStyle
    {
        /// <summary>
        /// When bNoDraw is true the text is only measured; the bounds it would occupy are returned.
        /// </summary>
        RectangleF DrawWithStyle(IGraphics g, String s, PointF fpt, bool bNoDraw, StringFormat sf);
    }
}
