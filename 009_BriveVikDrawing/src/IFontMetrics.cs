using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Vertical metrics of a font in the font's own unit, handed out by
    /// IDrawingFactory.GetFontMetrics.
    /// </summary>
    public interface IFontMetrics : IDisposable
    {
        float Ascent { get; }
        float Descent { get; }
        float LineSpacing { get; }
    }
}
