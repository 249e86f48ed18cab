/*
 * Implements the IGraphics interface by wrapping a SkiaGraphics and forwarding almost every member
 * to it unchanged, so clip, transform and other state live in the wrapped object. The pen-based
 * drawing methods are the exception. Each one goes through RunOnIdentityTransform, which reads the
 * canvas's total matrix, resets the canvas to identity and scales the pen by that matrix. It then
 * lets the method map its own geometry into device coordinates before stroking on the shared
 * SKCanvas. Lines, polygons and paths also go through ClipIfNecessary, which, when the Skia pen
 * requires it, clips to the shape's own outline inside a saved and restored graphics state.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using SkiaSharp;
using SkiaSharp.HarfBuzz;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System;
using BriveVik.Drawing.Skia.Internal;
using static BriveVik.Drawing.Skia.Extensions.MatrixExtensions;
using BriveVik.Drawing.Skia.Extensions;

namespace BriveVik.Drawing.Skia;

using TraceHelper = BriveVik.Drawing.Skia.Internal.TraceHelper;

/// <summary>
/// Wrapper whose stroking methods map geometry to device space themselves while the canvas runs at
/// identity, instead of letting the canvas apply the current transform.
/// </summary>
public class SkiaPDFGraphics : IGraphics
{
    /// <summary>
    /// The same SKCanvas instance the wrapped graphics draws on, so the temporary identity matrix
    /// set during stroking also applies to anything the wrapped object draws in that window.
    /// </summary>
    readonly SKCanvas _canvas;
    readonly SkiaGraphics _innerGraphics;

    /// <summary>
    /// Caches the wrapped graphics' canvas once, so later matrix reads and writes here act on that
    /// one canvas.
    /// </summary>
    public SkiaPDFGraphics(SkiaGraphics innerGraphics)
    {
        _innerGraphics = innerGraphics;
        _canvas = _innerGraphics.canvas;
    }

    /// <summary>
    /// Disposing the wrapper disposes the wrapped graphics too, so the wrapper owns it and it must
    /// not be used afterwards.
    /// </summary>
    public void Dispose() => _innerGraphics.Dispose();

    /// <summary>
    /// From here down to DrawArc every member delegates directly, so fills, text, images, clipping
    /// and transform calls behave exactly as on the wrapped graphics.
    /// </summary>
    public IDrawingFactory DrawingFactory => _innerGraphics.DrawingFactory;

    public object GetID() => _innerGraphics.GetID();
    public IRegion Clip { get => _innerGraphics.Clip; set => _innerGraphics.Clip = value; }
    public RectangleF ClipBounds => _innerGraphics.ClipBounds;
    public CompositingMode CompositingMode { get => _innerGraphics.CompositingMode; set => _innerGraphics.CompositingMode = value; }
    public CompositingQuality CompositingQuality { get => _innerGraphics.CompositingQuality; set => _innerGraphics.CompositingQuality = value; }
    public float DpiX => _innerGraphics.DpiX;
    public float DpiY => _innerGraphics.DpiY;
    public float DpiXSpecified => _innerGraphics.DpiXSpecified;
    public float DpiYSpecified => _innerGraphics.DpiYSpecified;
    public InterpolationMode InterpolationMode { get => _innerGraphics.InterpolationMode; set => _innerGraphics.InterpolationMode = value; }
    public bool IsClipEmpty => _innerGraphics.IsClipEmpty;
    public bool IsVisibleClipEmpty => _innerGraphics.IsVisibleClipEmpty;
    public float PageScale { get => _innerGraphics.PageScale; set => _innerGraphics.PageScale = value; }
    public GraphicsUnit PageUnit { get => _innerGraphics.PageUnit; set => _innerGraphics.PageUnit = value; }
    public PixelOffsetMode PixelOffsetMode { get => _innerGraphics.PixelOffsetMode; set => _innerGraphics.PixelOffsetMode = value; }
    public Point RenderingOrigin { get => _innerGraphics.RenderingOrigin; set => _innerGraphics.RenderingOrigin = value; }
    public SmoothingMode SmoothingMode { get => _innerGraphics.SmoothingMode; set => _innerGraphics.SmoothingMode = value; }
    public int TextContrast { get => _innerGraphics.TextContrast; set => _innerGraphics.TextContrast = value; }
    public TextRenderingHint TextRenderingHint { get => _innerGraphics.TextRenderingHint; set => _innerGraphics.TextRenderingHint = value; }
    public Matrix Transform { get => _innerGraphics.Transform; set => _innerGraphics.Transform = value; }
    public RectangleF VisibleClipBounds => _innerGraphics.VisibleClipBounds;


    public void AddMetafileComment(byte[] data) => _innerGraphics.AddMetafileComment(data);

    public GraphicsContainer BeginContainer() => _innerGraphics.BeginContainer();

    public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit) => _innerGraphics.BeginContainer(dstrect, srcrect, unit);

    public void Clear(Color color) => _innerGraphics.Clear(color);

    public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation) => 
        _innerGraphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, blockRegionSize, copyPixelOperation);

    public void DrawIcon(IIcon icon, Rectangle targetRect) => _innerGraphics.DrawIcon(icon, targetRect);

    public void DrawIcon(IIcon icon, int x, int y) => _innerGraphics.DrawIcon(icon, x, y);

    public void DrawIconUnstretched(IIcon icon, Rectangle targetRect) => _innerGraphics.DrawIconUnstretched(icon, targetRect);

    public void DrawImage(IImage image, DrawImageArgsF args) => _innerGraphics.DrawImage(image, args);

    public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format) => 
        _innerGraphics.DrawString(s, font, brush, layoutRectangle, format);

    public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) => _innerGraphics.DrawString(s, font, brush, x, y, format);

    public void EndContainer(GraphicsContainer container) => _innerGraphics.EndContainer(container);

    public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF e) => _innerGraphics.EnumerateMetafile(metafile, e);

    public void ExcludeClip(IRegion region) => _innerGraphics.ExcludeClip(region);

    public void ExcludeClip(Rectangle rect) => _innerGraphics.ExcludeClip(rect);

    public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension) => 
        _innerGraphics.FillClosedCurve(brush, points, fillmode, tension);

    public void FillEllipse(Brush brush, float x, float y, float width, float height) => _innerGraphics.FillEllipse(brush, x, y, width, height);

    public void FillPath(Brush brush, IGraphicsPath path) => _innerGraphics.FillPath(brush, path);

    public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) => 
        _innerGraphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle);

    public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) => _innerGraphics.FillPolygon(brush, points, fillMode);

    public void FillRectangle(Brush brush, float x, float y, float width, float height) => _innerGraphics.FillRectangle(brush, x, y, width, height);

    public void FillRegion(Brush brush, IRegion region) => _innerGraphics.FillRegion(brush, region);

    public void Flush() => _innerGraphics.Flush();

    public Color GetNearestColor(Color color) => _innerGraphics.GetNearestColor(color);

    public void IntersectClip(RectangleF rect) => _innerGraphics.IntersectClip(rect);

    public void IntersectClip(IRegion region) => _innerGraphics.IntersectClip(region);

    public bool IsVisible(float x, float y) => _innerGraphics.IsVisible(x, y);

    public bool IsVisible(float x, float y, float width, float height) => _innerGraphics.IsVisible(x, y, width, height);

    public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat) => 
        _innerGraphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);

    public SizeF MeasureString(string text, Font font) => _innerGraphics.MeasureString(text, font);

    public SizeF MeasureString(string text, Font font, int width) => _innerGraphics.MeasureString(text, font, width);

    public SizeF MeasureString(string text, Font font, SizeF layoutArea) => _innerGraphics.MeasureString(text, font, layoutArea);

    public SizeF MeasureString(string text, Font font, int width, StringFormat format) => _innerGraphics.MeasureString(text, font, width, format);

    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) => _innerGraphics.MeasureString(text, font, layoutArea, stringFormat);

    public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) => _innerGraphics.MeasureString(text, font, origin, stringFormat);

    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled) =>
        _innerGraphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);

    public void MultiplyTransform(Matrix matrix, MatrixOrder order) => _innerGraphics.MultiplyTransform(matrix, order);

    public void ResetClip() => _innerGraphics.ResetClip();

    public void ResetTransform() => _innerGraphics.ResetTransform();

    public void Restore(GraphicsState gstate) => _innerGraphics.Restore(gstate);

    public void RotateTransform(float angle, MatrixOrder order) => _innerGraphics.RotateTransform(angle, order);

    public GraphicsState Save() => _innerGraphics.Save();

    public void ScaleTransform(float sx, float sy, MatrixOrder order) => _innerGraphics.ScaleTransform(sx, sy, order);

    public void SetClip(IGraphics g) => _innerGraphics.SetClip(g);

    public void SetClip(IGraphicsPath path) => _innerGraphics.SetClip(path);

    public void SetClip(IGraphics g, CombineMode combineMode) => _innerGraphics.SetClip(g, combineMode);

    public void SetClip(IRegion region, CombineMode combineMode) => _innerGraphics.SetClip(region, combineMode);

    public void SetClip(IGraphicsPath path, CombineMode combineMode) => _innerGraphics.SetClip(path, combineMode);

    public void SetClip(RectangleF rect, CombineMode combineMode) => _innerGraphics.SetClip(rect, combineMode);

    public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts) => _innerGraphics.TransformPoints(destSpace, srcSpace, pts);

    public void TranslateClip(float dx, float dy) => _innerGraphics.TranslateClip(dx, dy);

    public void TranslateTransform(float dx, float dy, MatrixOrder order) => _innerGraphics.TranslateTransform(dx, dy, order);

    public object PrintingHelper { get => _innerGraphics.PrintingHelper; set => _innerGraphics.PrintingHelper = value; }

    public GraphicsTechnology GetTechnology() => _innerGraphics.GetTechnology();

    public void SuspendOutput() => _innerGraphics.SuspendOutput();

    public void ResumeOutput() => _innerGraphics.ResumeOutput();

    public bool IsOutputSuspended() => _innerGraphics.IsOutputSuspended();

    public bool IsAlphaChannelSupported() => _innerGraphics.IsAlphaChannelSupported();

    public ResolutionInformation GetResolutionInformation() => _innerGraphics.GetResolutionInformation();

    public void CopySettingsFrom(IGraphics gSource) => _innerGraphics.CopySettingsFrom(gSource);

    public IImage GetBackingImage() => _innerGraphics.GetBackingImage();


    /// <summary>
    /// Maps only the bounding rectangle's origin and size into device space, so the arc stays
    /// axis-aligned even when the transform rotates. Passing false for useCenter draws the open arc
    /// without radii to the centre.
    /// </summary>
    public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            TransformPosAndWidth(ref x, ref y, ref width, ref height, matrix);
            // The clip is realized while the canvas is already at identity, immediately before the
            // stroke.
            _innerGraphics.RealizeClip();
            _canvas.DrawArc(new SKRect(x, y, x + width, y + height), startAngle, sweepAngle, false, penScaled.ToSkia().PenOnly());
        });

    /// <summary>
    /// Maps each of the four control points through the full matrix, so rotation and skew reshape
    /// the curve itself. The pen passed in has already been scaled by that same matrix.
    /// </summary>
    public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            (x1, y1) = new PointF(x1, y1).TransformPoint(matrix);
            (x2, y2) = new PointF(x2, y2).TransformPoint(matrix);
            (x3, y3) = new PointF(x3, y3).TransformPoint(matrix);
            (x4, y4) = new PointF(x4, y4).TransformPoint(matrix);

            // Clip is applied only after the coordinates are in device space and before the path
            // is built and stroked.
            _innerGraphics.RealizeClip();

            using var path = new SKPath();
            BezierHelper.AddBezier(path, x1, y1, x2, y2, x3, y3, x4, y4);

            _canvas.DrawPath(path, penScaled.ToSkia().PenOnly());

            // Custom end caps are drawn as a separate step on top of the stroked path, using the
            // scaled pen so their size matches the stroke.
            if (penScaled.MustUseCustomEndCaps())
                EndCapsHelper.DrawCustomEndCaps(_canvas, path, penScaled);
        });

    /// <summary>
    /// Reassigns the captured points to a new, transformed array, so the caller's array is not
    /// modified.
    /// </summary>
    public void DrawBeziers(Pen pen, PointF[] points)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            points = TransformPoints(points, matrix);

            _innerGraphics.RealizeClip();

            using var path = new SKPath();
            BezierHelper.AddBezier(path, points, false);

            _canvas.DrawPath(path, penScaled.ToSkia().PenOnly());

            if (penScaled.MustUseCustomEndCaps())
                EndCapsHelper.DrawCustomEndCaps(_canvas, path, penScaled);
        });

    /// <summary>
    /// Traces the closed curve through the device-space points with the given tension. No end-cap
    /// step follows because a closed outline has no ends.
    /// </summary>
    public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            points = TransformPoints(points, matrix);

            _innerGraphics.RealizeClip();

            using var path = CurveHelper.GetCurveAsClosedPath(points.ToSkia(), tension);

            _canvas.DrawPath(path, penScaled.ToSkia().PenOnly());
        });

    /// <summary>
    /// A line is a two-point open polyline in Lines mode, so it receives custom end caps like
    /// DrawLines does.
    /// </summary>
    public void DrawLine(Pen pen, float x1, float y1, float x2, float y2) 
        => DrawLinesOrPolygon(pen, [new PointF(x1, y1), new PointF(x2, y2)], ConnectionMode.Lines);
    /// <summary>
    /// Builds the wedge from the mapped bounding box, so, as with DrawArc and DrawEllipse, only the
    /// scale and the origin of the transform affect its shape.
    /// </summary>
    public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            _innerGraphics.RealizeClip();

            // Pen alignments other than Center are reported through TraceHelper, and drawing then
            // continues.
            if (pen.Alignment != PenAlignment.Center) 
                TraceHelper.AssertNotImplemented();

            TransformPosAndWidth(ref x, ref y, ref width, ref height, matrix);
            
            using var path = PieHelper.GetPieAsPath(x, y, width, height, startAngle, sweepAngle);

            _canvas.DrawPath(path, penScaled.ToSkia().PenOnly());

            if (penScaled.MustUseCustomEndCaps())
                EndCapsHelper.DrawCustomEndCaps(_canvas, path, penScaled);
        });
    /// <summary>
    /// The four corners are built in user space and handed to the polygon path, which maps each
    /// corner through the full matrix, so a rotated transform yields a rotated rectangle. For
    /// example, x=0, y=0, width=10, height=5 gives corners (0,0), (10,0), (10,5), (0,5).
    /// </summary>
    public void DrawRectangle(Pen pen, float x, float y, float width, float height)
    {
        var x1 = x + width;
        var y1 = y + height;
        PointF[] polygon = [new(x, y), new(x1, y), new(x1, y1), new(x, y1)];
        // Polygon mode closes the outline and skips custom end caps.
        DrawLinesOrPolygon(pen, polygon, ConnectionMode.Polygon);
    }

    /// <summary>
    /// The whole array is transformed first, and FromCurveParams then selects the span given by
    /// offset and numberOfSegments from the transformed copy.
    /// </summary>
    public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            points = TransformPoints(points, matrix);

            _innerGraphics.RealizeClip();

            using var path = CurveHelper.GetCurveAsPath(points.FromCurveParams(offset, numberOfSegments), tension);

            _canvas.DrawPath(path, penScaled.ToSkia().PenOnly());

            if (penScaled.MustUseCustomEndCaps())
                EndCapsHelper.DrawCustomEndCaps(_canvas, path, penScaled);
        });

    public void DrawPolygon(Pen pen, PointF[] points) => DrawLinesOrPolygon(pen, points, ConnectionMode.Polygon);

    /// <summary>
    /// Converts the mapped box into a centre and radii. For example, x=12, y=2, width=6, height=8
    /// gives centre (15,6) with radii 3 and 4.
    /// </summary>
    public void DrawEllipse(Pen pen, float x, float y, float width, float height)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            TransformPosAndWidth(ref x, ref y, ref width, ref height, matrix);

            _innerGraphics.RealizeClip();

            _canvas.DrawOval(x + width / 2, y + height / 2, width / 2, height / 2, penScaled.ToSkia().PenOnly());
        });

    /// <summary>
    /// Moves the top-left corner through the full matrix but only multiplies width and height by
    /// the matrix's X and Y scale factors, so the result is always an axis-aligned box. For
    /// example, if GetScaleX and GetScaleY return 2 and the matrix translates by (10,0), the rect
    /// (1,1,3,4) becomes (12,2,6,8).
    /// </summary>
    static void TransformPosAndWidth(ref float x, ref float y, ref float width, ref float height, Matrix matrix)
    {
        var newWidth = width * Drawing2D.MatrixExtensions.GetScaleX(matrix);
        var newHeight = height * Drawing2D.MatrixExtensions.GetScaleY(matrix);
        width = newWidth;
        height = newHeight;
        (x, y) = new PointF(x, y).TransformPoint(matrix);
    }

    public void DrawLines(Pen pen, PointF[] points) => DrawLinesOrPolygon(pen, points, ConnectionMode.Lines);

    /// <summary>
    /// Runs a stroking callback with the canvas matrix reset to identity. The callback receives the
    /// matrix in both library and Skia form plus a pen rescaled by it, and must map its geometry
    /// itself because the canvas no longer transforms.
    /// </summary>
    void RunOnIdentityTransform(Pen pen, Action<Matrix, SKMatrix, Pen> doIt)
    {
        // TotalMatrix is captured before the reset so it can be handed to the callback and
        // restored afterwards.
        var skMatrix = _canvas.TotalMatrix;
        var matrix = skMatrix.FromSkia();
        try
        {
            _canvas.SetMatrix(SKMatrix.Identity);
            // Only the local parameter is replaced, so the callback strokes with a width that
            // matches the device-space geometry.
            pen = pen.Scale(matrix);
            doIt(matrix, skMatrix, pen);
        }
        finally { _canvas.SetMatrix(skMatrix); }
    }

    /// <summary>
    /// Shared route for DrawLine, DrawLines, DrawPolygon and DrawRectangle. It transforms the
    /// points once and converts the scaled pen once, and both the clip step and the draw step use
    /// those results.
    /// </summary>
    void DrawLinesOrPolygon(Pen pen, PointF[] points, ConnectionMode mode)
        => RunOnIdentityTransform(pen, (matrix, _, penScaled) =>
        {
            points = TransformPoints(points, matrix);
            var penSkia = penScaled.ToSkia();

            // The clip action is used only when the Skia pen needs clipping. It sets the wrapped
            // graphics' clip to the closed polygon through the device-space points, even in Lines
            // mode.
            ClipIfNecessary(penSkia, () =>
            {
                var path = new SKPath();
                path.AddPoly(points.ToSkia(true), true);
                _innerGraphics.Clip = SkiaRegion.FromPath(path);
            },
                () =>
                {
                    DrawLinesOrPolygonInner(points, mode, penSkia, penScaled);
                });
        });

    /// <summary>
    /// Strokes the already-transformed points as an open polyline or a closed polygon with the
    /// prepared Skia paint.
    /// </summary>
    void DrawLinesOrPolygonInner(PointF[] points, ConnectionMode mode, (SKPaint Pen, bool CanBeRecycled) penSkia, Pen penScaled)
    {
        // Dashed pens get butt caps, so the caps do not extend each dash segment beyond its
        // length.
        if (penScaled.DashStyle != DashStyle.Solid)
            penSkia.Pen.StrokeCap = SKStrokeCap.Butt;

        _innerGraphics.RealizeClip();

        // Polygon mode closes the outline and Lines mode leaves it open. The same flag drives both
        // the point conversion and AddPoly.
        bool close = mode == ConnectionMode.Polygon;

        var skPoints = points.ToSkia(close);

        using var path = new SKPath();
        path.AddPoly(skPoints, close);

        _canvas.DrawPath(path, penSkia.PenOnly());

        // Custom end caps apply only to open lines, because a closed polygon has no start or end
        // point to cap.
        if (mode == ConnectionMode.Lines && penScaled.MustUseCustomEndCaps())
            EndCapsHelper.DrawCustomEndCaps(_canvas, skPoints, penScaled);
    }

    /// <summary>
    /// Returns a new array with each point mapped through the matrix. The input array is left
    /// unchanged, and an empty input yields an empty array.
    /// </summary>
    static PointF[] TransformPoints(PointF[] points, Matrix matrix)
        => points.Select(p => p.TransformPoint(matrix)).ToArray();

    /// <summary>
    /// Converts the graphics path to Skia and transforms it by the Skia form of the same matrix.
    /// Both the optional self-clip and the stroke then use that one device-space path.
    /// </summary>
    public void DrawPath(Pen pen, IGraphicsPath path)
        => RunOnIdentityTransform(pen, (matrix, skMatrix, penScaled) =>
        {
            var skPath = path.ToSkia();
            skPath.Transform(skMatrix);

            var penSkia = penScaled.ToSkia();

            ClipIfNecessary(penSkia, () => { _innerGraphics.Clip = SkiaRegion.FromPath(skPath); },
                () => { DrawPathInner(skPath, penSkia, penScaled); });
        });

    /// <summary>
    /// When the pen needs clipping, saves the wrapped graphics' state, applies the clip, unrealizes
    /// it and runs the draw, whose own RealizeClip call picks up the new clip. Restore in finally
    /// then returns the previous clip. Without the need for clipping, draw runs directly.
    /// </summary>
    void ClipIfNecessary((SKPaint Paint, bool CanBeRecycled) penSkia, Action clip, Action draw)
    {
        if (penSkia.NeedsClip())
        {
            // Saving comes before clip() so that Restore discards the temporary shape clip rather
            // than leaving it on the wrapped graphics.
            var gstate = _innerGraphics.Save();
            clip();
            try
            {
                _innerGraphics.UnrealizeClip();
                draw();
            }
            finally { _innerGraphics.Restore(gstate); }
        }
        else draw();
    }

    /// <summary>
    /// Strokes a path that is already in device space, realizing the clip first and then adding
    /// custom end caps on top of the stroke when the pen requires them.
    /// </summary>
    void DrawPathInner(SKPath skPath, (SKPaint, bool) skiaPen, Pen penScaled)
    {
        _innerGraphics.RealizeClip();

        _canvas.DrawPath(skPath, skiaPen.PenOnly());

        if (penScaled.MustUseCustomEndCaps())
            EndCapsHelper.DrawCustomEndCaps(_canvas, skPath, penScaled);
    }
}
