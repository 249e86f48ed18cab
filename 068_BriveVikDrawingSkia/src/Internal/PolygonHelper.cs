using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal;

/// <summary>
/// Fills or strokes a closed polygon with the given fill rule.
/// </summary>
internal static class PolygonHelper
{
    public static void DrawPolygon(SKCanvas canvas, SKPoint[] points, SKPathFillType fillType, SKPaint paint)
    {
        if (points == null || points.Length < 2)
            return;
        using var path = new SKPath { FillType = fillType };
        path.AddPoly(points, true);
        canvas.DrawPath(path, paint);
    }
}
