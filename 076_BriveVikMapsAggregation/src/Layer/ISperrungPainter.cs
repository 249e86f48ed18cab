namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// plug-in for <see cref="DrawSperrungEvent"/> methods.
    /// </summary>
    public interface ISperrungPainter
    {
        /// <summary>
        /// Returns nothing, so a painter cannot signal failure except by throwing.
        /// </summary>
        void DrawSperrung(DrawSperrungArgs args);
    }
}
