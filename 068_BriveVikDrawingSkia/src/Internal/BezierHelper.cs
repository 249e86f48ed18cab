/*
 * Appends cubic Bezier curves to a SkiaSharp path, either as one curve from four explicit points
 * or as a chain of curves built from a point array, three points per curve.
 */
using System;
using System.Linq;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal;

internal static class BezierHelper
{
    public static void AddBezier(SKPath path, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
        // The explicit form always starts a new contour at the first point, so it never joins
        // whatever the path held before.
        path.MoveTo(x1, y1);
        path.CubicTo(x2, y2, x3, y3, x4, y4);
    }

    public static void AddBezier(SKPath path, PointF[] points, bool lineFirstInsteadOfMove = false)
    {
        int indexofFirstBezierEntry;
        // The array length decides where the chain starts. For example, 7 points leave remainder
        // 1, so point 0 is the start and points 1–3 and 4–6 make two curves. Remainder 0 continues
        // from the path's current end, and remainder 2 throws.
        switch (points.Length % 3)
        {
            case 0: indexofFirstBezierEntry = 0; break; //Start point will be end of previous path.
            case 1: indexofFirstBezierEntry = 1; break; //Start point will be start of the path added.
            default: throw new ArgumentException();
        }
        
        if (indexofFirstBezierEntry == 1)
            MoveToOrLineTo(path, points.First(), lineFirstInsteadOfMove);
        
        for (var i = indexofFirstBezierEntry; i < points.Length; i += 3)
            path.CubicTo(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
    }

    /// <summary>
    /// The line option lets a chain join the previous contour with a straight segment instead of
    /// opening a new contour.
    /// </summary>
    private static void MoveToOrLineTo(SKPath path, PointF point, bool lineFirstInsteadOfMove)
    {
        if (lineFirstInsteadOfMove)
            path.LineTo(point.X, point.Y);
        else
            path.MoveTo(point.X, point.Y);
    }
}
