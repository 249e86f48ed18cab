/*
 * Implements the drawing, text, save/restore and transform calls of a GDI+-style graphics object
 * on top of a SkiaSharp canvas, while the device supplies DPI, technology and the backing image.
 * Most drawing and fill calls first call RealizeClip, so the pending clip is applied to the canvas
 * before Skia draws. Save, Restore, containers and CopySettingsFrom call UnrealizeClip first, so
 * the temporary clip save level is gone before save indices are recorded or restored. Pens become
 * stroke-only paints, with custom end caps drawn afterwards on the same geometry, and a brush may
 * expand into several paints that are applied in turn. Text is split into lines, word-wrapped to a
 * width, moved to a baseline by its alignment and stretched horizontally to match the factory's
 * measuring delegate.
 */
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Skia.Devices;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal;
using BriveVik.Drawing.Skia.Internal.RegionStep;
using BriveVik.Drawing.Text;
using SkiaSharp;
using SkiaSharp.HarfBuzz;
using System;
using System.Text;
using GraphicsState = BriveVik.Drawing.Drawing2D.GraphicsState;

namespace BriveVik.Drawing.Skia;

using TraceHelper = BriveVik.Drawing.Skia.Internal.TraceHelper;

public partial class SkiaGraphics
{
    /// <summary>
    /// Shared 96 by 96 DPI value; it is a mutable static field, so an assignment changes it for
    /// every user of the class.
    /// </summary>
    public static SizeF DefaultResolution = new(96f, 96f);

    /// <summary>
    /// Handler that draws IMetafile images; when it is null, DrawImage throws for metafiles.
    /// </summary>
    private readonly IMetafileExport? _metafileOutput;
    internal SKCanvas canvas;
    internal ISkiaDevice device;
    private bool disposedValue;
    /// <summary>
    /// Nesting counter for SuspendOutput and ResumeOutput; output counts as suspended while it is
    /// above zero.
    /// </summary>
    private int outputSuspended = 0;


    /// <summary>
    /// Canvas and device are both required. The canvas's device clip bounds at this moment are kept
    /// as the full-device rectangle that UnrealizeClip compares the canvas against after it pops a
    /// realized clip.
    /// </summary>
    internal SkiaGraphics(SKCanvas canvas, ISkiaDevice skiaDevice, IMetafileExport? metafileOutput)
    {
        this.canvas = canvas ?? throw new ArgumentNullException(nameof(canvas));
        this.device = skiaDevice ?? throw new ArgumentNullException(nameof(skiaDevice));
        DbgCheckCompleteDevRect = canvas.DeviceClipBounds;
        _metafileOutput = metafileOutput;
    }

    /// <summary>
    /// Gives every graphics object built this way its own new MetafileOutput as metafile handler.
    /// </summary>
    internal SkiaGraphics(SKCanvas canvas, ISkiaDevice skiaDevice)
        : this(canvas, skiaDevice, new MetafileOutput())
    {
    }

    /// <summary>
    /// The canvas draws into the bitmap's SKBitmap, the BitmapDevice answers DPI and technology
    /// queries for it, and the bitmap's own metafile handler is passed on.
    /// </summary>
    internal static SkiaGraphics FromImage(SkiaBitmap bitmap)
    {
        var result = new SkiaGraphics(new SKCanvas(bitmap.bitmap), new BitmapDevice(bitmap), bitmap.MetafileOutput);

        return result;
    }

    /// <summary>
    /// Handler for the static CachedObject.Invalidate event: it disposes the Skia object cached in
    /// Intern and clears the reference. The cast requires Intern to implement IDisposable; a null
    /// argument throws.
    /// </summary>
    private static void InvalidateCache(CachedObject obj)
    {
        if (obj == null)
            throw new ArgumentNullException(nameof(obj));

        if (obj.Intern != null)
        {
            ((IDisposable)obj.Intern).Dispose();
            obj.Intern = null;
        }
    }

    static SkiaGraphics()
    {
        // The event is static, so this subscription is made once for the whole type, not per
        // instance.
        CachedObject.Invalidate += InvalidateCache;
    }

    public CompositingMode CompositingMode { get; set; }

    public CompositingQuality CompositingQuality { get; set; }

    /// <summary>
    /// Read from the device on every access, so there is no cached value to keep in sync.
    /// </summary>
    public float DpiX => device.GetDpiX();

    public float DpiY => device.GetDpiY();

    /// <summary>
    /// There is no separately specified DPI; these return the device values.
    /// </summary>
    public float DpiXSpecified => DpiX;

    public float DpiYSpecified => DpiY;

    public InterpolationMode InterpolationMode { get; set; }

    /// <summary>
    /// Starts as Pixel; PageScale starts at 0 because it has no initializer.
    /// </summary>
    public GraphicsUnit PageUnit { get; set; } = GraphicsUnit.Pixel;

    public float PageScale { get; set; }

    public PixelOffsetMode PixelOffsetMode { get; set; }

    public Point RenderingOrigin { get; set; }

    public SmoothingMode SmoothingMode { get; set; }

    public int TextContrast { get; set; }

    public TextRenderingHint TextRenderingHint { get; set; }

    public object? PrintingHelper { get; set; }

    public IDrawingFactory DrawingFactory => SkiaFactory.Default;

    #region public methods

    public void AddMetafileComment(byte[] data)
    {
        throw new NotImplementedException();
    }

    public void Clear(Color color)
    {
        // Skia's Clear fills only the area inside the canvas clip, so the pending clip is realized
        // first.
        RealizeClip();
        canvas.Clear(color.ToSkia());
    }

    public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation)
    {
        throw new NotImplementedException();
    }

    public void CopySettingsFrom(IGraphics gSource)
    {
        // The realized clip is popped first, so the copied settings are applied outside the
        // temporary save level that RealizeClip pushed.
        UnrealizeClip();
        BriveVik.Drawing.CommonSupport.GraphicsState.CopyState(this, gSource);
    }

    /// <summary>
    /// The arc is stroked by Skia with a stroke-only paint. When the pen needs custom end caps, the
    /// same arc is rebuilt as a path so that the cap helper works on identical geometry.
    /// </summary>
    public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        RealizeClip();
        // useCenter false strokes only the curve, without lines to the centre of the ellipse.
        canvas.DrawArc(new SKRect(x, y, x + width, y + height), startAngle, sweepAngle, false, pen.ToSkia().PenOnly());

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
        {
            using var path = new SKPath();
            path.AddArc(new SKRect(x, y, x + width, y + height), startAngle, sweepAngle);
            EndCapsHelper.DrawCustomEndCaps(canvas, path, pen);
        }
    }

    public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
        RealizeClip();
        // All four control points go into one path, so the stroke and the end-cap helper share it;
        // the path is disposed when the method ends.
        using var path = new SKPath();
        BriveVik.Drawing.Skia.Internal.BezierHelper.AddBezier(path, x1, y1, x2, y2, x3, y3, x4, y4);
        canvas.DrawPath(path, pen.ToSkia().PenOnly());

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
            EndCapsHelper.DrawCustomEndCaps(canvas, path, pen);
    }

    public void DrawBeziers(Pen pen, PointF[] points)
    {
        RealizeClip();
        using SKPath path = new();

        // Every segment is added to one path, so the whole chain is stroked as a single figure
        // with caps only at its two ends.
        BezierHelper.AddBezier(path, points, false);

        canvas.DrawPath(path, pen.ToSkia().PenOnly());

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
            EndCapsHelper.DrawCustomEndCaps(canvas, path, pen);
    }

    public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode)
    {
        RealizeClip();
        // The curve is closed back to its start, and no custom end caps are drawn for it.
        using var path = points.ToSkia().GetCurveAsClosedPath(tension);
        canvas.DrawPath(path, pen.ToSkia().PenOnly());
    }

    public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)
    {
        RealizeClip();
        // Only numberOfSegments segments starting at offset are taken from the points. The
        // resulting path is open, so custom end caps apply to it.
        using var masterPath = points.FromCurveParams(offset, numberOfSegments).GetCurveAsPath(tension);
        canvas.DrawPath(masterPath, pen.ToSkia().PenOnly());

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
            EndCapsHelper.DrawCustomEndCaps(canvas, masterPath, pen);
    }

    public void DrawEllipse(Pen pen, float x, float y, float width, float height)
    {
        RealizeClip();
        // DrawOval takes centre and radii, so the bounding box is converted: x 10, y 20, width 40,
        // height 30 gives centre 30,35 with radii 20 and 15.
        canvas.DrawOval(x + width / 2, y + height / 2, width / 2, height / 2, pen.ToSkia().PenOnly());
    }

    public void DrawIcon(IIcon icon, Rectangle targetRect)
    {
        RealizeClip();
        throw new NotImplementedException();
    }

    public void DrawIcon(IIcon icon, int x, int y)
    {
        RealizeClip();
        throw new NotImplementedException();
    }

    public void DrawIconUnstretched(IIcon icon, Rectangle targetRect)
    {
        RealizeClip();
        throw new NotImplementedException();
    }

    public void DrawImage(IImage image, DrawImageArgsF args)
    {
        RealizeClip(true);
        // Dispatches on the image type: metafiles go to the metafile handler, SkiaBitmaps are
        // drawn from their own SKBitmap, other bitmaps are converted first, and any other type
        // throws.
        if (image is IMetafile metafile)
        {
            // Throws when there is no handler or the handler reports that it is unavailable.
            if (false == (_metafileOutput?.IsAvailable() ?? false))
                throw new NotSupportedException("Enhanced Metafiles werden nicht unterstützt.");
            _metafileOutput!.DrawMetafile(this, metafile, args);
            return;
        }
        if (image is SkiaBitmap skiaImage)
        {
            var skiaBitmap = skiaImage.bitmap;
            DrawSkiaBitmap(args, skiaBitmap);
            return;
        }
        if (image is IBitmap bitmap)
        {
            DrawBitmap(args, bitmap);
            return;
        }

        throw new NotImplementedException();
    }

    private void DrawBitmap(DrawImageArgsF args, IBitmap bitmap)
    {
        // The converted SKBitmap is a temporary owned here and disposed after drawing. A null
        // result goes to the trace helper and nothing is drawn.
        using var skiaBitmap = bitmap.ToSkiaBitmap();
        if (skiaBitmap != null)
        {
            DrawSkiaBitmap(args, skiaBitmap);
        }
        else
        {
            TraceHelper.AssertNotImplemented();
        }
    }

    private void DrawSkiaBitmap(DrawImageArgsF args, SKBitmap skiaBitmap)
    {
        // Special path if the top side is horizontal and the left side is vertical. Then I know that no rotation is needed
        var destinationPoints = args.DestinationPoints;
        // DestinationPoints must hold exactly three points: [0] to [1] is the top edge and [0] to
        // [2] is the left edge of the target parallelogram.
        if (destinationPoints == null || destinationPoints.Length != 3)
            throw new ArgumentException(nameof(args));
        const float tolerance = 0.5f;
        // Example: the points 10,10, 110,10.3 and 10.2,60 pass, because both differences are below
        // 0.5, and give the rectangle from 10,10 to 110,60.
        if (Math.Abs(destinationPoints[0].Y - destinationPoints[1].Y) < tolerance &&
            Math.Abs(destinationPoints[0].X - destinationPoints[2].X) < tolerance)
        {
            var left = destinationPoints[0].X;
            var right = destinationPoints[1].X;
            var top = destinationPoints[0].Y;
            var bottom = destinationPoints[2].Y;

            var srcBounds = new RectangleF(0, 0, skiaBitmap.Width, skiaBitmap.Height);

            // Only a source rectangle that covers the whole bitmap can be drawn straight into the
            // target rectangle; any other source rectangle takes the matrix path.
            if (srcBounds == args.SourceRect)
            {
                // special case is possible!
                canvas.DrawBitmap(skiaBitmap, new SKRect(left, top, right, bottom), null);
                return;
            }
        }

        // scaling from source (image) to target (where to draw)
        var sourceParallelogram = new ParallelogramF(args.SourceRect);
        var destParallelogram = new ParallelogramF(args.DestinationPoints!);

        // The matrix maps the source rectangle's corners onto the destination parallelogram, so
        // drawing the bitmap at 0,0 under it puts the source area on the target.
        var matrix = sourceParallelogram.GetTransformation(destParallelogram);
        // The previous matrix is kept and put back in finally, so a throwing draw does not leave
        // the mapping on the canvas.
        var oldMatrix = canvas.TotalMatrix;

        try
        {
            var concat = SKMatrix.Concat(canvas.TotalMatrix, matrix.ToSkia());
            canvas.SetMatrix(concat);
            canvas.DrawBitmap(skiaBitmap, 0, 0);
        }
        finally
        {
            canvas.SetMatrix(oldMatrix);
        }
    }

    public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
    {
        RealizeClip();
        // The second RealizeClip inside DrawLines returns at once, because the clip is already
        // valid at that point.
        DrawLines(pen, new PointF[] { new(x1, y1), new(x2, y2) });
    }

    public void DrawLines(Pen pen, PointF[] points)
    {
        RealizeClip();
        var skiaPen = pen.ToSkia().PenOnly();
        var pts = points.ToSkia();
        // Polygon point mode joins consecutive points with segments but does not close the figure.
        // The same Skia point array is then handed to the end-cap helper.
        canvas.DrawPoints(SKPointMode.Polygon, pts, skiaPen);

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
            EndCapsHelper.DrawCustomEndCaps(canvas, pts, pen);
    }

    /// <summary>
    /// Used as the inset helper's callback: the nested DrawPath or DrawPolygon runs only for a
    /// centre-aligned pen, so the callback cannot re-enter the inset branch.
    /// </summary>
    private static void DoIfCenterAlignedPen(Pen p, Action a)
    {
        if (p.Alignment != PenAlignment.Center)
            return;
        a();
    }

    public void DrawPath(Pen pen, IGraphicsPath path)
    {
        // Inset pens are handed to InsetPenHelper, which draws through the callback below; this
        // branch does not realize the clip itself.
        if (pen.Alignment == PenAlignment.Inset)
        {
            InsetPenHelper.DrawPath(this, pen, path,
                InsetPenHelper.DrawPathOptions.Clone | InsetPenHelper.DrawPathOptions.SpecialStartForArrowAndPie,
                (_gr, _pen, _path) => DoIfCenterAlignedPen(_pen, () => _gr.DrawPath(_pen, _path))
            );
            return;
        }
        else
        {
            RealizeClip();
            if (pen.Alignment != PenAlignment.Center)
                TraceHelper.AssertNotImplemented(); //inset oder outset
            // The stroke and the custom end caps both use this one converted path.
            var skPath = path.ToSkia();
            canvas.DrawPath(skPath, pen.ToSkia().PenOnly());

            if (EndCapsHelper.MustUseCustomEndCaps(pen))
                EndCapsHelper.DrawCustomEndCaps(canvas, skPath, pen);
        }
    }

    public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        RealizeClip();

        if (pen.Alignment != PenAlignment.Center)
            TraceHelper.AssertNotImplemented(); //inset oder outset

        // The pie is built as one path, so a single stroke and the end-cap helper work on the same
        // outline; the path is disposed when the method ends.
        using var path = PieHelper.GetPieAsPath(x, y, width, height, startAngle, sweepAngle);
        canvas.DrawPath(path, pen.ToSkia().PenOnly());

        if (EndCapsHelper.MustUseCustomEndCaps(pen))
            EndCapsHelper.DrawCustomEndCaps(canvas, path, pen);
    }

    public void DrawPolygon(Pen pen, PointF[] points)
    {
        if (pen.Alignment == PenAlignment.Inset)
        {
            // Same inset dispatch and callback guard as in DrawPath.
            InsetPenHelper.DrawPolygon(this, pen, points,
                InsetPenHelper.DrawPathOptions.Clone | InsetPenHelper.DrawPathOptions.SpecialStartForArrowAndPie,
                (_gr, _pen, _pts) => DoIfCenterAlignedPen(_pen, () => _gr.DrawPolygon(_pen, _pts))
            );
            return;
        }
        else
        {
            RealizeClip();
            if (pen.Alignment != PenAlignment.Center)
                TraceHelper.AssertNotImplemented(); //inset oder outset

            //DrawLines+Close
            canvas.DrawPoints(SKPointMode.Polygon, points.ToSkia(true), pen.ToSkia().PenOnly());
        }
    }

    public void DrawRectangle(Pen pen, float x, float y, float width, float height)
    {
        // A zero width or height returns before the clip is realized, so nothing is drawn.
        if (!RectIsValid(width, height))
            return;

        RealizeClip();
        if (pen.Alignment != PenAlignment.Center)
            TraceHelper.AssertNotImplemented(); //inset oder outset
        // This DrawRect overload takes position and size, not two corners.
        canvas.DrawRect(x, y, width, height, pen.ToSkia().PenOnly());
    }

    /// <summary>
    /// Only an exact zero counts as empty; negative sizes pass this test.
    /// </summary>
    private static bool RectIsValid(float width, float height)
    {
        //no Exception, but must do nothing!
        return !(width == 0.0 || height == 0.0);
    }

    private static float FixYPos(SKFont skFont, SKRect rect)
    {
        //siehe http://stackoverflow.com/questions/1062393/two-baselines-in-paint-c-sharp

        var skFontMetrics = skFont.Metrics;
        // Skia reports ascent as negative, so its absolute value is taken.
        var descent = skFontMetrics.Descent;
        var ascent = Math.Abs(skFontMetrics.Ascent);
        // Example: ascent 8 and descent 2 give 8 / 10 + 0.2 = 1.0, so a rectangle height of 20
        // yields an offset of 20.
        var baselineRatio = ascent / (ascent + descent) + 0.2f; //concrete offset value was found by comparing skiasharp and gdi+ rendering

        return baselineRatio * rect.Height;
    }

    public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF e)
        => throw new NotImplementedException();

    public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension)
    {
        RealizeClip();
        PerformOnBrush(skiaBrush =>
        {
            // The closed curve path is rebuilt inside the callback, once for each paint the brush
            // produces.
            canvas.DrawPath(points.ToSkia().GetCurveAsClosedPath(tension), skiaBrush);
        }, brush);
    }

    public void FillEllipse(Brush brush, float x, float y, float width, float height)
    {
        RealizeClip();

        PerformOnBrush(skiaBrush =>
        {
            // Unlike DrawEllipse, this uses the bounding-rectangle overload: x 10, y 20, width 40,
            // height 30 becomes the rectangle 10,20 to 50,50.
            canvas.DrawOval(new SKRect(x, y, x + width, y + height), skiaBrush);
        }, brush);
    }

    public void FillPath(Brush brush, IGraphicsPath path)
    {
        RealizeClip();
        PerformOnBrush(skiaBrush => canvas.DrawPath(path.ToSkia(), skiaBrush), brush);
    }


    private void PerformOnBrush(Action<SKPaint> action, Brush brush)
    {
        // A brush may map to several Skia paints; each is drawn in list order over the previous
        // one.
        var skiaBrushes = brush.ToSkia();
        foreach (var skiaBrush in skiaBrushes)
        {
            //die StrokeWidth ist wichtig, da normalerweise einzelne Pixel rausgerechnet werden, wenn man mit Stroke zeichnet
            skiaBrush.StrokeWidth = 0;
            // The paints are changed in place: stroke-and-fill with width 0 adds a one-pixel
            // hairline along the edge of the fill.
            skiaBrush.Style = SKPaintStyle.StrokeAndFill;
            action(skiaBrush);
        }
    }

    public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        RealizeClip();

        using var path = PieHelper.GetPieAsPath(x, y, width, height, startAngle, sweepAngle);
        // Unlike FillClosedCurve, the path is built once, shared by every paint and disposed
        // afterwards.
        PerformOnBrush(skiaBrush => canvas.DrawPath(path, skiaBrush), brush);
    }

    public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode)
    {
        RealizeClip();
        // The fill mode is converted to its Skia counterpart and passed on to PolygonHelper.
        PerformOnBrush(skiaBrush => PolygonHelper.DrawPolygon(canvas, points.ToSkia(true), fillMode.ToSkia(), skiaBrush), brush);
    }

    public void FillRectangle(Brush brush, float x, float y, float width, float height)
    {
        if (!RectIsValid(width, height))
            return;
        RealizeClip();
        // SKRect.Create takes position and size: 10, 20, 30, 40 covers x 10 to 40 and y 20 to 60.
        PerformOnBrush(skiaBrush => canvas.DrawRect(SKRect.Create(x, y, width, height), skiaBrush), brush);
    }

    public void FillRegion(Brush brush, IRegion region)
    {
        RealizeClip();
        throw new NotImplementedException();
    }

    public void Flush()
    {
        // The clip is realized first, so anything that has to be in place before the flush is
        // applied to the canvas.
        RealizeClip();
        canvas.Flush();
    }

    public IImage GetBackingImage() => device.GetBackingImage();

    /// <summary>
    /// The canvas instance itself serves as this object's identity.
    /// </summary>
    public object GetID() => canvas;

    /// <summary>
    /// Every colour is passed through unchanged.
    /// </summary>
    public Color GetNearestColor(Color color) => color;

    public ResolutionInformation GetResolutionInformation()
        => device.GetResolutionInformation();

    public GraphicsTechnology GetTechnology()
        => device.GetTechnology();

    public bool IsAlphaChannelSupported()
        => device.IsAlphaChannelSupported();

    public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts)
    {
        GraphicsUnitSupport.TransformPoints(this, destSpace, srcSpace, pts);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public GraphicsContainer BeginContainer()
    {
        // A container is a Save wrapped in a GraphicsContainer; EndContainer unwraps it and
        // restores to that save.
        var state = Save();
        return new GraphicsContainer(state);
    }

    public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit)
    {
        var state = Save();
        // Only World and Pixel units are handled here; any other unit throws.
        switch (unit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Pixel:
                {
                    // Maps srcrect onto dstrect and appends the mapping to the current transform.
                    // Example: 0,0,100,100 onto 10,10,200,200 scales by 2 and moves by 10.
                    var matrix = srcrect.GetTransformation(dstrect);
                    MultiplyTransform(matrix, MatrixOrder.Append);
                    return new GraphicsContainer(state);
                }
        }

        throw new NotImplementedException();
    }

    public void EndContainer(GraphicsContainer container)
    {
        // InternalData must hold the GraphicsState made by Save; the cast throws for anything
        // else.
        var state = (GraphicsState)container.InternalData;
        Restore(state);
    }

    public void Restore(GraphicsState? gstate)
    {
        // The realized clip is popped first, so the canvas save count reflects only Save calls.
        UnrealizeClip();

        if (gstate == null)
        {
            // A null state pops exactly one canvas save level and leaves the stored clip as it is.
            canvas.Restore();
            return;
        }

        if (gstate.InternalData is not _GraphicsState state)
            throw new ArgumentException(nameof(gstate));

        // Save returned the count from before its own save, so restoring to it undoes that save
        // and every later one. The saved clip then becomes current and is realized by the next
        // draw.
        canvas.RestoreToCount(state.SaveIndex);
        _currentClip = state.Clip;
    }

    public GraphicsState Save()
    {
        UnrealizeClip();
        // The clip is cloned, so later clip changes do not alter the saved state.
        return new GraphicsState(new _GraphicsState { SaveIndex = canvas.Save(), Clip = (SkiaRegion)_currentClip.Clone() });
    }

    public static SizeF MeasureStringInner(string text, Font font, StringFormat formatString)
          => SkiaFactory.MeasureString!(text, font, formatString, false);

    public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat)
        => MeasureStringInner(text, font, stringFormat);

    public SizeF MeasureString(string text, Font font)
        => MeasureString(text, font, PointF.Empty, StringFormat.GenericDefault);

    public SizeF MeasureString(string text, Font font, int width, StringFormat stringFormat)
    {
        // int.MaxValue means no width limit and uses the factory measurer. For any other width,
        // rect is an out argument, so the preset width and height are replaced by the measured
        // text bounds.
        if (width == int.MaxValue)
            return MeasureStringInner(text, font, stringFormat);
        var skFont = font.ToSkia();
        var rect = new SKRect(0f, 0f, width, font.Size);
        skFont.MeasureText(text, out rect);
        return new SizeF(rect.Width, rect.Height);
    }

    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
      => layoutArea;

    public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat)
      => throw new NotImplementedException();

    public SizeF MeasureString(string text, Font font, int width)
      => throw new NotImplementedException();

    public SizeF MeasureString(string text, Font font, SizeF layoutArea)
      => throw new NotImplementedException();

    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat,
        out int charactersFitted, out int linesFilled)
      => throw new NotImplementedException();

    /// <summary>
    /// Suspend and Resume nest as a counter, so output stays suspended until every Suspend has been
    /// matched by a Resume.
    /// </summary>
    public bool IsOutputSuspended()
        => outputSuspended > 0;

    public void ResumeOutput()
    {
        outputSuspended--;
    }

    public void SuspendOutput()
    {
        outputSuspended++;
    }

    internal static float GetVerticalAlignOffset(StringFormat format, float lineHeight, int lineCount)
    {
        if (format == null)
            return 0;
        // switch on true with when guards acts as an if/else chain on LineAlignment.
        switch (true)
        {
            case true when format.LineAlignment == StringAlignment.Center:
                // Moves the first line up so the block of lines centres on the anchor. With 3
                // lines of height 10, Center gives -10 and Far gives -20; Near or a null format
                // gives 0.
                return -(lineCount - 1) / 2.0f * lineHeight;

            case true when format.LineAlignment == StringAlignment.Far:
                return -(lineCount - 1) * lineHeight;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Keeps the family and style, replaces the size (clamped) and the unit; a null font gives
    /// null.
    /// </summary>
    public static Font? GetWithNewSize(Font? f, float fNewSize, GraphicsUnit newUnit)
    {
        if (f == null)
            return null;
        return new Font(f.FontFamily, GetNormalizedFontSize(fNewSize), f.Style, newUnit);
    }

    public static float GetNormalizedFontSize(float fNewSize)
    {
        // Sizes below 0.0001 and NaN become 0.0001, so no font is built with a zero, negative or
        // NaN size; positive infinity is passed through.
        if (fNewSize < 0.0001f || float.IsNaN(fNewSize))
            fNewSize = 0.0001f; //nicht auf 0 setzen!
        return fNewSize;
    }

    public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
    {
        // A font in any unit other than World or Pixel is rebuilt in pixels, using the vertical
        // DPI and the current transform.
        var oldUnit = font.Unit;
        switch (oldUnit)
        {
            case GraphicsUnit.World:
            case GraphicsUnit.Pixel:
                break; // no change
            default:
                // Example: for Point at 96 DPI with an identity transform, a factor of 96/72 turns
                // a size of 12 into 16.
                var factor = GraphicsUnitSupport.GetDestPerSrcUnits(oldUnit, GraphicsUnit.Pixel, DpiY, Transform);
                font = GetWithNewSize(font, font.Size * factor, GraphicsUnit.Pixel);
                break;
        }

        // The line spacing of the possibly converted font sets the distance between lines.
        var height = font.GetMetrics(SkiaFactory.Default).LineSpacing;

        // Both lambdas capture the same y. The first one runs once with the line count before any
        // line is drawn, so its offset applies to every line.
        TextSplitter(s, (lineCnt) =>
        {
            y += GetVerticalAlignOffset(format, height, lineCnt);
        },
            (split, index) =>
            {
                DrawStringInner(split, font, brush, x, y + index * height, format);
            }
        );
    }

    internal static PointF GetAnchor(RectangleF layoutRectangle, StringFormat format)
    {
        // Picks the anchor inside the layout rectangle: left, centre or right from Alignment, and
        // top, centre or bottom from LineAlignment. For example, rectangle 0,0,100,50 with Center
        // and Far gives 50,50.
        var anchor = layoutRectangle.TopLeft;
        switch (format.Alignment)
        {
            case StringAlignment.Center:
                anchor.X = layoutRectangle.Center.X;
                break;
            case StringAlignment.Far:
                anchor.X = layoutRectangle.Right;
                break;
        }
        switch (format.LineAlignment)
        {
            case StringAlignment.Center:
                anchor.Y = layoutRectangle.Center.Y;
                break;
            case StringAlignment.Far:
                anchor.Y = layoutRectangle.Bottom;
                break;
        }

        return anchor;
    }

    public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
    {
        var anchor = GetAnchor(layoutRectangle, format);
        // Only the rectangle's width feeds wrapping; its height matters only through the anchor.
        s = InsertWordWraps(s, format, layoutRectangle.Width, font);
        DrawString(s, font, brush, anchor.X, anchor.Y, format);
    }

    private void DrawStringInner(string s, Font font, Brush brush, float x, float y, StringFormat format)
    {
        RealizeClip();
        // Draws one line: the font and brush become an SKFont and a paint, which are stretched,
        // positioned, shaped by HarfBuzz and drawn.
        var (skFont, paint) = font.FromFontBrush(brush);

        skFont.ScaleX = GetFactorToReferenceGraphics(s, font, skFont, format);
        (x, y) = CalcPosAndExtension(s, x, y, format, skFont);

        canvas.DrawShapedText(s, x, y, skFont, paint);

        //alle skfont-Methoden würden FontEdging berücksichtigen. Nun aber zeichnen wir die Striche selbst, um auch DrawingFactory.MeasureString(resp. Skiafactory.MeasureString berücksichtigen zu können
        var extension = MeasureString(s, font);
        DrawUnderLine(font, x, y, extension, paint, canvas);
    }

    /// <summary>
    /// Ratio of the reference width to the Skia width at ScaleX 1; the font's ScaleX is put back
    /// afterwards. Example: Skia 110, reference 100 gives 100 / 110. It returns 1 when no reference
    /// measurer is set.
    /// </summary>
    public static float GetFactorToReferenceGraphics(string s, Font font, SKFont skFont, StringFormat? format)
    {
        if (SkiaFactory.MeasureString == null)
            return 1;

        var textExtension = new SKRect();
        var scaleXOld = skFont.ScaleX;
        try
        {
            // Measuring at ScaleX 1 gives the unstretched width, so the ratio is correct even when
            // the font already carries a factor.
            skFont.ScaleX = 1;
            skFont.MeasureText(s, out textExtension);
        }
        finally
        {
            skFont.ScaleX = scaleXOld;
        }
        var ext = new SizeF(textExtension.Width, textExtension.Height);
        // Only the width of this reference measurement is used, as the numerator of the factor.
        ext = SkiaFactory.MeasureString(s, font, format, true);
        var factor = ext.Width / textExtension.Width;
        return factor;
    }

    private static float GetTextWidth(string s, SKFont skFont)
    {
        // The bounds honour the font's current ScaleX, so wrapping and alignment use the stretched
        // width.
        skFont.MeasureText(s, out var tmpRect);
        return tmpRect.Width;
    }

    public static (float X, float Y) CalcPosAndExtension(string s, float x, float y, StringFormat? format, SKFont skFont)
    {
        // Turns a top-of-line anchor into a baseline origin. Example: ascent 9, line spacing 12
        // and a LineAlignment converted to Center turn y 100 into 100 + 9 - 6 = 103.
        var lineAlign = format == null ? SKTextAlign.Left : format.LineAlignment.ToSkia();

        var met = skFont.Metrics;
        var ascent = Math.Abs(met.Ascent);
        var height = SkiaFontMetrics.GetLineSpacing(met);

        y += ascent;

        switch (lineAlign)
        {
            case SKTextAlign.Center:
                y -= 0.5f * height;
                break;

            case SKTextAlign.Right:
                y -= height;
                break;

            default:
                //Left gibt es nicht
                break;
        }

        // For Far or Center alignment, x moves left by the whole or half the stretched text width,
        // so the anchor becomes the line's right end or its centre.
        var textAlign = format == null ? SKTextAlign.Left : format.Alignment.ToSkia();
        const int horzFactor = 1; // -1 for RTL
        switch (textAlign)
        {
            case SKTextAlign.Right:
                x -= GetTextWidth(s, skFont) * horzFactor;
                break;

            case SKTextAlign.Center:
                x -= (GetTextWidth(s, skFont) / 2) * horzFactor;
                break;

            default:
                //Left gibt es nicht
                break;
        }

        return (x, y);
    }

    /// <param name="text">contains spaces and optionally at least one WordWrapPosition (== '\n')</param>
    /// <returns>index of the first space, zero based</returns>
    private static int GetFirstSplitPos(string text, float availableWidth, SKFont skFont)
    {
        // Rebuilds the text word by word, measures each prefix and returns the length of the
        // longest prefix that fits, or of the first prefix if one word is already too wide.
        // Example: with room for 'aa bb' but not 'aa bb cc', it returns 5.
        var res = new StringBuilder();
        var words = text.Split([' ', '\t', '-']);
        var lastRes = string.Empty;
        for (var cntWords = 0; cntWords < words.Length; cntWords++)
        {
            if (res.Length > 0)
                res.Append(text[res.Length]);
            res.Append(words[cntWords]);
            var str = res.ToString();
            var w = GetTextWidth(str, skFont);
            if (w > availableWidth)
            {
                if (!string.IsNullOrEmpty(lastRes))
                    return lastRes.Length;
                return str.Length;
            }
            lastRes = str;
        }
        return lastRes.Length;
    }

    private static string InsertWordWraps(string text, StringFormat format, float availableWidth, SKFont skFont)
    {
        // With NoWrap the text is returned unchanged; otherwise each line wider than
        // availableWidth is broken at the positions GetFirstSplitPos returns.
        if (format.FormatFlags.HasFlag(StringFormatFlags.NoWrap))
            return text;
        var lines = SplitStringInner(text);
        var res = new StringBuilder();
        foreach (var line in lines)
        {
            if (res.Length > 0)
                res.AppendLine();
            var w = GetTextWidth(line, skFont);
            if (w <= availableWidth)
            {
                res.Append(line);
                continue;
            }

            var lineRest = line;
            while (true)
            {
                var len = GetFirstSplitPos(lineRest, availableWidth, skFont);
                // A split at or beyond the last character means the rest fits or cannot be broken
                // further, so it is appended whole.
                if (len >= lineRest.Length - 1)
                    break;
                res.AppendLine(lineRest.Substring(0, len));
                // len + 1 drops the separator at the break.
                lineRest = lineRest.Substring(len + 1);
            }
            res.Append(lineRest);
        }
        return res.ToString();
    }

    internal static string InsertWordWraps(string text, StringFormat format, float availableWidth, Font font)
    {
        // Gives wrapping the same stretched font that DrawStringInner draws with; the brush only
        // serves the conversion.
        var (skFont, paint) = font.FromFontBrush(Brushes.Black);

        skFont.ScaleX = GetFactorToReferenceGraphics(text, font, skFont, format);

        return InsertWordWraps(text, format, availableWidth, skFont);
    }

    internal static void TextSplitter(string text, Action<int> beforeDoIt, Action<string, int> doit)
    {
        var lines = SplitStringInner(text);
        var cnt = 0;
        // The line count is reported once, before doit runs for each line with its zero-based
        // index.
        beforeDoIt(lines.Length);
        foreach (var split in lines)
            doit(split, cnt++);
    }

    private static string[] SplitStringInner(string text)
    {
        // Null gives no lines. Otherwise empty text gives one empty line, and a trailing newline
        // adds an empty last line.
        if (text == null)
            return [];
        var replaceItems = new[]
        {
                ("\r\n", "\n"),
                ("\t", "        ")
            };
        foreach (var (item1, item2) in replaceItems)
            text = text.Replace(item1, item2);

        var lines = text.Split('\n');
        return lines;
    }

    private static void DrawUnderLine(Font font, float xPos, float yPos, SizeF extensionText, SKPaint paint, SKCanvas canvas)
    {
        // The underline sits 0.2 of the measured text height below the baseline and the strikeout
        // 0.35 above it; both span the measured width in the text paint.
        if (font.Underline)
            DrawUnderLineInner(xPos, yPos, extensionText, paint, canvas, 0.2f);

        if (font.Strikeout)
            DrawUnderLineInner(xPos, yPos, extensionText, paint, canvas, -0.35f);
    }

    private static void DrawUnderLineInner(float xPos, float yPos, SizeF extensionText, SKPaint paint, SKCanvas canvas, float relShiftY)
    {
        yPos += (extensionText.Height * relShiftY);
        var pt1 = new SKPoint(xPos, yPos);
        var pt2 = new SKPoint(xPos + extensionText.Width, yPos);
        canvas.DrawLine(pt1, pt2, paint);
    }

    public Matrix Transform
    {
        // Reads and writes the canvas total matrix directly, with no separate world transform
        // kept.
        get {
            return canvas.TotalMatrix.FromSkia();
        }
        set {
            canvas.SetMatrix(value.ToSkia());
        }
    }

    public void MultiplyTransform(Matrix matrix, MatrixOrder order)
    {
        // The transform is cloned, changed in the requested order and assigned back to the canvas;
        // the rotate, scale and translate methods below follow the same pattern.
        var m = Transform.Clone();
        m.Multiply(matrix, order);
        Transform = m;
    }

    public void ResetTransform()
    {
        // Sets the identity matrix; the pixel-space clip is left unchanged.
        canvas.SetMatrix(SKMatrix.Identity);
    }

    public void RotateTransform(float angle, MatrixOrder order)
    {
        var m = Transform.Clone();
        m.Rotate(angle, order);
        Transform = m;
    }

    public void ScaleTransform(float sx, float sy, MatrixOrder order)
    {
        var m = Transform.Clone();
        m.Scale(sx, sy, order);
        Transform = m;
    }

    public void TranslateTransform(float dx, float dy, MatrixOrder order)
    {
        var m = Transform.Clone();
        m.Translate(dx, dy, order);
        Transform = m;
    }

    #endregion public methods

    /// <summary>
    /// Pairs the canvas save count from Save with a clone of the pixel-space clip, so Restore can
    /// bring both back.
    /// </summary>
    internal class _GraphicsState
    {
        public int SaveIndex { get; set; }
        public SkiaRegion Clip { get; set; }
    }
}
