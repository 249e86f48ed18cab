using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Arguments for drawing a physical layer (that may consist of multiple logical layers).
    /// </summary>
    public class DrawArgs
    {
        public DrawArgs(IGraphics graphics, DrawingQualities drawingQuality, IStylingContext displayContext) : this(graphics, displayContext)
        {
            this.DrawingQuality = drawingQuality;
        }

        public DrawArgs(IGraphics graphics, IStylingContext displayContext)
        {
            this.Graphics = graphics;
            this.DrawingQuality = DrawingQualities.HighSpeed;
            this.StylingContext = displayContext;
        }

        /// <summary>
        /// The graphics object to draw onto.
        /// </summary>
        public IGraphics Graphics { get; internal set; }

        /// <summary>
        /// How to draw the objects (if physical layer wants to take that into account).
        /// </summary>
        public DrawingQualities DrawingQuality { get; internal set; }

        /// <summary>
        /// Display hints.
        /// </summary>
        public IStylingContext StylingContext { get; internal set; }
    }
}
