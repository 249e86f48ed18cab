namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Token of IGraphics.BeginContainer; InternalData holds what the back end needs to end the
    /// container again (the GDI+ container number, a saved Skia state).
    /// </summary>
    public sealed class GraphicsContainer : CachedObject
    {
        public GraphicsContainer(object internalData)
        {
            InternalData = internalData;
        }

        public object InternalData { get; private set; }
    }
}
