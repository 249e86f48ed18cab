using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal;

/// <summary>
/// Builds pie shapes: the arc of the ellipse in the rectangle, closed by the two radii through
/// the centre. Angles are in degrees, clockwise from the x axis, as in GDI+.
/// </summary>
internal static class PieHelper
{
    public static SKPath GetPieAsPath(float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        var oval = new SKRect(x, y, x + width, y + height);
        var path = new SKPath();
        path.MoveTo(oval.MidX, oval.MidY);
        // A full sweep cannot be drawn as one arc; Skia then closes the oval itself.
        if (sweepAngle >= 360 || sweepAngle <= -360)
            path.ArcTo(oval, startAngle, sweepAngle > 0 ? 359.999f : -359.999f, false);
        else
            path.ArcTo(oval, startAngle, sweepAngle, false);
        path.Close();
        return path;
    }
}
