using System;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Extensions;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Internal;

/// <summary>
/// Draws the line caps that a Skia stroke cannot draw itself: anchor caps, custom caps
/// (AdjustableArrowCap or cap paths) and different caps at the two ends. The stroke itself is
/// drawn with butt caps before; the caps are then drawn at the open ends, along the end tangents,
/// scaled by the pen width as GDI+ does.
/// </summary>
internal static class EndCapsHelper
{
    /// <summary>
    /// True when one of the ends needs a cap the Skia stroke does not give: an anchor or custom
    /// cap, or a cap different from the other end.
    /// </summary>
    public static bool MustUseCustomEndCaps(this Pen pen)
    {
        if (pen == null)
            return false;
        if (!IsPlainCap(pen.StartCap) || !IsPlainCap(pen.EndCap))
            return true;
        return pen.StartCap != pen.EndCap;
    }

    private static bool IsPlainCap(LineCap cap)
        => cap == LineCap.Flat || cap == LineCap.Square || cap == LineCap.Round;

    /// <summary>
    /// Caps at both ends of the first open figure of the path.
    /// </summary>
    public static void DrawCustomEndCaps(SKCanvas canvas, SKPath path, Pen pen)
    {
        using var measure = new SKPathMeasure(path, false);
        float length = measure.Length;
        if (length <= 0 || measure.IsClosed)
            return;
        if (!measure.GetPositionAndTangent(0, out var start, out var startTangent))
            return;
        if (!measure.GetPositionAndTangent(length, out var end, out var endTangent))
            return;
        // At the start the cap points backwards along the line.
        DrawCap(canvas, pen, start, new SKPoint(-startTangent.X, -startTangent.Y), pen.StartCap, pen.CustomStartCap);
        DrawCap(canvas, pen, end, endTangent, pen.EndCap, pen.CustomEndCap);
    }

    /// <summary>
    /// Caps at both ends of a polyline.
    /// </summary>
    public static void DrawCustomEndCaps(SKCanvas canvas, SKPoint[] points, Pen pen)
    {
        if (points == null || points.Length < 2)
            return;
        var start = points[0];
        var end = points[points.Length - 1];
        // The directions come from the nearest point that differs from the end point.
        var startDir = Direction(points, 0, 1);
        var endDir = Direction(points, points.Length - 1, -1);
        if (startDir == null || endDir == null)
            return;
        DrawCap(canvas, pen, start, startDir.Value, pen.StartCap, pen.CustomStartCap);
        DrawCap(canvas, pen, end, endDir.Value, pen.EndCap, pen.CustomEndCap);
    }

    /// <summary>
    /// The unit vector pointing out of the line at points[index].
    /// </summary>
    private static SKPoint? Direction(SKPoint[] points, int index, int step)
    {
        var p = points[index];
        for (int i = index + step; i >= 0 && i < points.Length; i += step)
        {
            var d = p - points[i];
            float len = d.Length;
            if (len > 0)
                return new SKPoint(d.X / len, d.Y / len);
        }
        return null;
    }

    /// <summary>
    /// Draws one cap at tip, with dir the unit vector pointing out of the line.
    /// </summary>
    private static void DrawCap(SKCanvas canvas, Pen pen, SKPoint tip, SKPoint dir, LineCap cap, CustomLineCap customCap)
    {
        float width = Math.Max(pen.Width, 1f);
        // perp is dir turned by 90 degrees; cap coordinates (x across, y along) map to
        // tip + x * perp + y * dir, scaled by the pen width.
        var perp = new SKPoint(-dir.Y, dir.X);
        Func<float, float, SKPoint> map = (x, y) => new SKPoint(tip.X + (x * perp.X + y * dir.X) * width, tip.Y + (x * perp.Y + y * dir.Y) * width);

        using var fill = new SKPaint { Color = pen.Color.ToSkia(), Style = SKPaintStyle.Fill, IsAntialias = true };

        switch (cap)
        {
            case LineCap.Flat:
            case LineCap.NoAnchor:
                return;

            case LineCap.Square:
                canvas.DrawPath(Polygon(map(-0.5f, 0), map(0.5f, 0), map(0.5f, 0.5f), map(-0.5f, 0.5f)), fill);
                return;

            case LineCap.Round:
                canvas.DrawCircle(tip, width / 2, fill);
                return;

            case LineCap.Triangle:
                canvas.DrawPath(Polygon(map(-0.5f, 0), map(0.5f, 0), map(0, 0.5f)), fill);
                return;

            case LineCap.SquareAnchor:
                canvas.DrawPath(Polygon(map(-0.75f, -0.75f), map(0.75f, -0.75f), map(0.75f, 0.75f), map(-0.75f, 0.75f)), fill);
                return;

            case LineCap.RoundAnchor:
                canvas.DrawCircle(tip, width, fill);
                return;

            case LineCap.DiamondAnchor:
                canvas.DrawPath(Polygon(map(0, -1), map(1, 0), map(0, 1), map(-1, 0)), fill);
                return;

            case LineCap.ArrowAnchor:
                canvas.DrawPath(Polygon(map(0, 0), map(-1, -2), map(1, -2)), fill);
                return;

            case LineCap.Custom:
                DrawCustomCap(canvas, pen, customCap, map, fill);
                return;

            default:
                return;
        }
    }

    private static void DrawCustomCap(SKCanvas canvas, Pen pen, CustomLineCap customCap, Func<float, float, SKPoint> map, SKPaint fill)
    {
        if (customCap == null)
            return;

        if (customCap is AdjustableArrowCap arrow)
        {
            // The tip lies on the end point, the base Height pen widths back, Width pen widths
            // wide; MiddleInset pulls the middle of the base towards the tip.
            float h = arrow.Height, w = arrow.Width / 2;
            var outline = arrow.MiddleInset != 0
                ? Polygon(map(0, 0), map(-w, -h), map(0, -h + arrow.MiddleInset), map(w, -h))
                : Polygon(map(0, 0), map(-w, -h), map(w, -h));
            if (arrow.Filled)
            {
                canvas.DrawPath(outline, fill);
            }
            else
            {
                using var stroke = new SKPaint { Color = pen.Color.ToSkia(), Style = SKPaintStyle.Stroke, StrokeWidth = pen.Width, IsAntialias = true, StrokeJoin = SKStrokeJoin.Miter };
                canvas.DrawPath(outline, stroke);
            }
            return;
        }

        // Cap paths are given in cap coordinates: x across the line, y along it (outwards).
        if (customCap.FillPath != null)
            canvas.DrawPath(MapPath(customCap.FillPath.ToSkia(), map), fill);
        if (customCap.StrokePath != null)
        {
            using var stroke = new SKPaint { Color = pen.Color.ToSkia(), Style = SKPaintStyle.Stroke, StrokeWidth = pen.Width, IsAntialias = true };
            canvas.DrawPath(MapPath(customCap.StrokePath.ToSkia(), map), stroke);
        }
    }

    private static SKPath Polygon(params SKPoint[] points)
    {
        var path = new SKPath();
        path.AddPoly(points, true);
        return path;
    }

    private static SKPath MapPath(SKPath source, Func<float, float, SKPoint> map)
    {
        var result = new SKPath { FillType = source.FillType };
        using var it = source.CreateRawIterator();
        var pts = new SKPoint[4];
        SKPathVerb verb;
        while ((verb = it.Next(pts)) != SKPathVerb.Done)
        {
            switch (verb)
            {
                case SKPathVerb.Move:
                    result.MoveTo(map(pts[0].X, pts[0].Y));
                    break;
                case SKPathVerb.Line:
                    result.LineTo(map(pts[1].X, pts[1].Y));
                    break;
                case SKPathVerb.Quad:
                    result.QuadTo(map(pts[1].X, pts[1].Y), map(pts[2].X, pts[2].Y));
                    break;
                case SKPathVerb.Conic:
                    result.ConicTo(map(pts[1].X, pts[1].Y), map(pts[2].X, pts[2].Y), it.ConicWeight());
                    break;
                case SKPathVerb.Cubic:
                    result.CubicTo(map(pts[1].X, pts[1].Y), map(pts[2].X, pts[2].Y), map(pts[3].X, pts[3].Y));
                    break;
                case SKPathVerb.Close:
                    result.Close();
                    break;
            }
        }
        return result;
    }
}
