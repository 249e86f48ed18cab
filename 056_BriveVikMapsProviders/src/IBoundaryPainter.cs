namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// An element that draws its own selection outline (boundary) instead of the plain outline
    /// the map draws around it.
    /// </summary>
    public interface IBoundaryPainter
    {
        /// <summary>
        /// True when <see cref="DrawBoundary"/> is to be used for the selection outline.
        /// </summary>
        bool UseDrawBoundary { get; }

        /// <summary>
        /// Draws the outline with e.Pen on e.Graphics.
        /// </summary>
        void DrawBoundary(DrawSelectionArgs e);
    }
}
