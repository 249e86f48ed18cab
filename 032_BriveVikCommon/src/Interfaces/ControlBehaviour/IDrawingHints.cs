using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces.ControlBehaviour
{
    /// <summary>
    /// Tipps speziell für das Zeichnen.
    /// </summary>
    public class DefaultDrawingHints : IDrawingHints
    {
        public DefaultDrawingHints(IGraphics graphics)
        {
            this.Graphics = graphics;
        }

        /// <summary>
        /// Drawing quality is always High whatever the graphics object is.
        /// </summary>
        public IGraphics Graphics { get; internal set; }

        public DrawingQualities DrawingQuality { get { return DrawingQualities.High; } }
    }

    /// <summary>
    /// Eine Klasse, bei der das Zeichnen nicht unterbrochen werden kann.
    /// </summary>
    public class NonInterruptableDraw : IInterruptableDraw
    {
        public object BrokenPaintData { get; private set; }

        public object GetBrokenPaintData()
        {
            return BrokenPaintData;
        }

        public bool QueryContinueDraw()
        {
            return true;
        }

        public void SetBrokenPaintData(object value)
        {
            BrokenPaintData = value;
        }
    }
}
