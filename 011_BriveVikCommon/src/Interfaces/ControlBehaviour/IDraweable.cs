/*
 * Drawing contracts: draw onto a graphics object, draw into a rectangle, or draw through hints
 * that carry both the graphics and the requested quality.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces.ControlBehaviour {
    public interface IDraweable {
        void Draw(IGraphics g);
    }

    public interface IDraweableEx {
        void Draw(IDrawingHints dh);
    }

    public interface IDrawingHints {
        IGraphics Graphics
        {
            get;
        }

        DrawingQualities DrawingQuality
        {
            get;
        }
    }

    public interface IRectDraweable {
        void Draw(IGraphics g, RectangleF rt);
    }
}
