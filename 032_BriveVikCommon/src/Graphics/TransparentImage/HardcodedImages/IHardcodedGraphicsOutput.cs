using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    /// <summary>
    /// interface to be implemented by shapes, that can draw them self into a hardcoded image
    /// </summary>
    public interface IHardcodedGraphicsOutput
    {
        /// <summary>
        /// Tell the meta-shape to draw itself.
        /// Value of relMittel attribute serves are hint where this object may want to be drawn.
        /// </summary>
        /// <param name="g">Ziel bitmap</param>
        /// <param name="size">size</param>
        /// <param name="mitte">die theoretische Mitte - wird über relMittel bestimmt</param>
        /// <param name="br"> </param>
        /// <param name="p"> </param>
        void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p);

        /// <summary>
        /// Draw multiple shapes
        /// </summary>
        void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p);

        /// <summary>
        /// width/height-ratio of the object (values gets inverted when multiple images are in the row)
        /// </summary>
        float Ratio { get; }
    }
}
