namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Token of IGraphics.Save; InternalData holds the back end's saved state.
    /// </summary>
    public class GraphicsState
    {
        public GraphicsState(object internalData)
        {
            InternalData = internalData;
        }

        public object InternalData { get; private set; }
    }
}
