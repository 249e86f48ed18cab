/*
 * Provides an IGraphics that records drawing as an SVG document. CreateSvgGraphics opens an
 * SKSvgCanvas that writes into an in-memory stream, and wraps an inner SkiaGraphics built over
 * that canvas with an SvgDevice. Almost every member forwards unchanged to that inner graphics, so
 * clip, transform, page settings and text measurement all live there. DrawPath, DrawPolygon and
 * DrawRectangle send inset-aligned pens through InsetPenHelper instead. Once drawing is done,
 * CloseAndGetContent finishes the canvas and returns the SVG bytes.
 */
using System;
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Devices;
using BriveVik.Drawing.Text;
using GraphicsState = BriveVik.Drawing.Drawing2D.GraphicsState;
using SkiaSharp;

namespace BriveVik.Drawing.Skia;

public class SkiaSvgGraphics : IGraphics, IHasDrawingFactory
{
    /// <summary>
    /// Static, so every instance shares it; SvgDevice reads it whenever a dpi value is asked for.
    /// The default is 150 by 150, and only this class can change it.
    /// </summary>
    public static SizeF PseudoResolution { get; private set; } = new SizeF(150, 150);

    /// <summary>
    /// Set only by CreateSvgGraphics. An instance made through the internal constructor alone has
    /// no stream, so CloseAndGetContent throws ObjectDisposedException for it.
    /// </summary>
    private SKDynamicMemoryWStream? _stream;
    private SKCanvas? _canvas;
    /// <summary>
    /// Draws on the same canvas held in _canvas, so its output ends up in _stream.
    /// </summary>
    private SkiaGraphics _innerGraphics;

    internal SkiaSvgGraphics(SKCanvas canvas, IMetafileExport? metafileOutput)
    {
        _canvas = canvas;
        _innerGraphics = new SkiaGraphics(canvas, new SvgDevice(), metafileOutput);
    }

    /// <summary>
    /// Both fields are set to null after disposal, so a later CloseAndGetContent fails its null
    /// check and throws ObjectDisposedException.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
        _canvas?.Dispose();
        _canvas = null;
        _stream?.Dispose();
        _stream = null;
    }
    
    // https://docs.microsoft.com/en-us/dotnet/api/skiasharp.skiasvgcanvas.create
    public static IGraphics CreateSvgGraphics(RectangleF bounds, IMetafileExport? metafileOutput)
    {
        var stream = new SKDynamicMemoryWStream();
        // SKRect.Create takes left, top, width and height. For example, bounds (10, 20, 100, 50)
        // give left 10, top 20, right 110 and bottom 60 as the SVG canvas area.
        SKCanvas c = SKSvgCanvas.Create(SKRect.Create(bounds.Left, bounds.Top, bounds.Width, bounds.Height), stream);
        var skiaSvgGraphics = new SkiaSvgGraphics(c, metafileOutput);
        // The stream is assigned after construction because the constructor does not take it. It
        // is kept so CloseAndGetContent can read the document back.
        skiaSvgGraphics._stream = stream;
        return skiaSvgGraphics;
    }

    public byte[] CloseAndGetContent()
    {
        if (_canvas is null || _stream is null)
            throw new ObjectDisposedException(nameof(SkiaSvgGraphics));

        // The order matters: the canvas is flushed and disposed first, because disposing an
        // SKSvgCanvas is what completes the SVG output. Only then is the stream flushed and
        // detached.
        _canvas.Flush();
        _canvas.Dispose();
        _stream.Flush();
        // DetachAsStream hands the written bytes over as a readable stream whose Length is the
        // full document size.
        using var ms = _stream.DetachAsStream();

        // The buffer is sized to the whole document and filled by a single Read of that length.
        var byteArray = new byte[ms.Length];
        ms.Read(byteArray, ms.Length);
        return byteArray;
    }

    /// <summary>
    /// From here on, members pass straight through to the inner graphics; the SvgDevice it was
    /// given supplies the device-level answers.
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
    /// <summary>
    /// Containers and saved states belong to the inner graphics, so they must be ended or restored
    /// through this same wrapper's inner graphics.
    /// </summary>
    public GraphicsContainer BeginContainer() => _innerGraphics.BeginContainer();
    public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit) => _innerGraphics.BeginContainer(dstrect, srcrect, unit);
    public void Clear(Color color) => _innerGraphics.Clear(color);
    public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation) => _innerGraphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, blockRegionSize, copyPixelOperation);
    public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) => _innerGraphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
    public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) => _innerGraphics.DrawBezier(pen, x1, y1, x2, y2, x3, y3, x4, y4);
    public void DrawBeziers(Pen pen, PointF[] points) => _innerGraphics.DrawBeziers(pen, points);
    public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode) => _innerGraphics.DrawClosedCurve(pen, points, tension, fillMode);
    public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)    => _innerGraphics.DrawCurve(pen, points, offset, numberOfSegments, tension);
    public void DrawEllipse(Pen pen, float x, float y, float width, float height) => _innerGraphics.DrawEllipse(pen, x, y, width, height);
    public void DrawIcon(IIcon icon, Rectangle targetRect) =>  _innerGraphics.DrawIcon(icon, targetRect);
    public void DrawIcon(IIcon icon, int x, int y) => _innerGraphics.DrawIcon(icon, x, y);
    public void DrawIconUnstretched(IIcon icon, Rectangle targetRect) => _innerGraphics.DrawIconUnstretched(icon, targetRect);
    public void DrawImage(IImage image, DrawImageArgsF args) => _innerGraphics.DrawImage(image, args);
    public void DrawLine(Pen pen, float x1, float y1, float x2, float y2) => _innerGraphics.DrawLine(pen, x1, y1, x2, y2);
    public void DrawLines(Pen pen, PointF[] points) => _innerGraphics.DrawLines(pen, points);

    /// <summary>
    /// Runs the action only when the pen is center-aligned; for any other alignment nothing is
    /// drawn.
    /// </summary>
    private static void DoIfCenterAlignedPen(Pen p, Action a)
    {
        if (p.Alignment == PenAlignment.Center)
            a();
    }

    public void DrawPath(Pen pen, IGraphicsPath path)
    {
        // For inset pens the helper receives this wrapper as the graphics. Its callback draws
        // through that graphics only when the pen it receives is center-aligned. Other pens go
        // straight to the inner graphics.
        if (pen.Alignment == PenAlignment.Inset)
            InsetPenHelper.DrawPath(this, pen,path,InsetPenHelper.DrawPathOptions.CloseIfNoNoInsetDueToSize,(_gr, _pen, _path) =>
            {
                //skipping "standard implementation (not only) missing in Svg (caps, ...)
                DoIfCenterAlignedPen(_pen, () => { _gr.DrawPath(_pen, _path);});
            });
        else
            _innerGraphics.DrawPath(pen, path);
    }

    public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) => _innerGraphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
    public void DrawPolygon(Pen pen, PointF[] points)
    {
        // Same inset route as DrawPath: the helper works on this wrapper, and its callback draws
        // only center-aligned pens. Non-inset pens are forwarded unchanged.
        if (pen.Alignment == PenAlignment.Inset)
            InsetPenHelper.DrawPolygon(this, pen, points,InsetPenHelper.DrawPathOptions.CloseIfNoNoInsetDueToSize,(_gr, _pen, _pts) =>
            {
                //skipping "standard implementation (not only) missing in Svg (caps, ...)
                DoIfCenterAlignedPen(_pen, () => { _gr.DrawPolygon(_pen, _pts);});
            });
        else
            _innerGraphics.DrawPolygon(pen, points);
    }

    public void DrawRectangle(Pen pen, float x, float y, float width, float height)
    {
        if (pen.Alignment == PenAlignment.Inset)
#pragma warning disable 618
            DrawPolygon(pen, new RectangleF(x, y, width, height).AsPoints(false)); 
#pragma warning restore 618
        else
            _innerGraphics.DrawRectangle(pen, x, y, width, height);
    }

    /// <summary>
    /// Text layout and measurement come from the inner graphics, which uses the SvgDevice
    /// resolution it was built with.
    /// </summary>
    public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format) => _innerGraphics.DrawString(s, font, brush, layoutRectangle, format);
    public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) => _innerGraphics.DrawString(s, font, brush, x, y, format);
    public void EndContainer(GraphicsContainer container) => _innerGraphics.EndContainer(container);
    public void EnumerateMetafile(Imaging.IMetafile metafile, EnumerateMetafileArgsF e) => _innerGraphics.EnumerateMetafile(metafile, e);
    /// <summary>
    /// Clip changes are held by the inner graphics, so ClipBounds and IsClipEmpty reflect them.
    /// </summary>
    public void ExcludeClip(IRegion region) => _innerGraphics.ExcludeClip(region);
    public void ExcludeClip(Rectangle rect) => _innerGraphics.ExcludeClip(rect);
    public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension) => _innerGraphics.FillClosedCurve(brush, points, fillmode, tension);
    public void FillEllipse(Brush brush, float x, float y, float width, float height) => _innerGraphics.FillEllipse(brush, x, y, width, height);
    public void FillPath(Brush brush, IGraphicsPath path) => _innerGraphics.FillPath(brush, path);
    public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) => _innerGraphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
    public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) => _innerGraphics.FillPolygon(brush, points, fillMode);
    public void FillRectangle(Brush brush, float x, float y, float width, float height) => _innerGraphics.FillRectangle(brush, x, y, width, height);
    public void FillRegion(Brush brush, IRegion region) => _innerGraphics.FillRegion(brush, region);
    /// <summary>
    /// Flush only flushes the inner graphics; the SVG bytes are finished only by
    /// CloseAndGetContent.
    /// </summary>
    public void Flush() => _innerGraphics.Flush();
    public Color GetNearestColor(Color color) => _innerGraphics.GetNearestColor(color);
    public void IntersectClip(RectangleF rect) => _innerGraphics.IntersectClip(rect);
    public void IntersectClip(IRegion region) => _innerGraphics.IntersectClip(region);
    public bool IsVisible(float x, float y) => _innerGraphics.IsVisible(x, y);
    public bool IsVisible(float x, float y, float width, float height) => _innerGraphics.IsVisible(x, y, width, height);
    public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat) =>  _innerGraphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
    public SizeF MeasureString(string text, Font font) => _innerGraphics.MeasureString(text, font);
    public SizeF MeasureString(string text, Font font, int width) => _innerGraphics.MeasureString(text, font, width);
    public SizeF MeasureString(string text, Font font, SizeF layoutArea) => _innerGraphics.MeasureString(text, font, layoutArea);
    public SizeF MeasureString(string text, Font font, int width, StringFormat format) => _innerGraphics.MeasureString(text, font, width, format);
    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) => _innerGraphics.MeasureString(text, font, layoutArea, stringFormat);
    public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) => _innerGraphics.MeasureString(text, font, origin, stringFormat);
    public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled) => _innerGraphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
    public void MultiplyTransform(Matrix matrix, MatrixOrder order) => _innerGraphics.MultiplyTransform(matrix, order);
    public void ResetClip() => _innerGraphics.ResetClip();
    public void ResetTransform() => _innerGraphics.ResetTransform();
    public void Restore(GraphicsState gstate) => _innerGraphics.Restore(gstate);
    public void RotateTransform(float angle, MatrixOrder order) => _innerGraphics.RotateTransform(angle, order);
    public GraphicsState Save() => _innerGraphics.Save();
    public void ScaleTransform(float sx, float sy, MatrixOrder order) => _innerGraphics.ScaleTransform( sx, sy, order);
    public void SetClip(IGraphics g) => _innerGraphics.SetClip(g);
    public void SetClip(IGraphicsPath path) => _innerGraphics.SetClip(path);
    public void SetClip(IGraphics g, CombineMode combineMode) => _innerGraphics.SetClip(g, combineMode);
    public void SetClip(IRegion region, CombineMode combineMode) => _innerGraphics.SetClip(region, combineMode);
    public void SetClip(IGraphicsPath path, CombineMode combineMode) => _innerGraphics.SetClip(path, combineMode);
    public void SetClip(RectangleF rect, CombineMode combineMode) => _innerGraphics.SetClip(rect, combineMode);
    public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts) => _innerGraphics.TransformPoints( destSpace, srcSpace, pts);
    public void TranslateClip(float dx, float dy) => _innerGraphics.TranslateClip( dx, dy);
    public void TranslateTransform(float dx, float dy, MatrixOrder order) => _innerGraphics.TranslateTransform(dx, dy, order);
    /// <summary>
    /// The printing helper object is stored and returned by the inner graphics; this wrapper keeps
    /// no copy.
    /// </summary>
    public object PrintingHelper { get => _innerGraphics.PrintingHelper; set => _innerGraphics.PrintingHelper = value; }
    public GraphicsTechnology GetTechnology() => _innerGraphics.GetTechnology();
    public void SuspendOutput() => _innerGraphics.SuspendOutput();
    public void ResumeOutput() => _innerGraphics.ResumeOutput();
    public bool IsOutputSuspended() => _innerGraphics.IsOutputSuspended();
    public bool IsAlphaChannelSupported() => _innerGraphics.IsAlphaChannelSupported();
    /// <summary>
    /// Resolution, technology, alpha support and backing image are forwarded to the inner graphics,
    /// which was built with the SvgDevice below.
    /// </summary>
    public ResolutionInformation GetResolutionInformation() => _innerGraphics.GetResolutionInformation();
    public void CopySettingsFrom(IGraphics gSource) => _innerGraphics.CopySettingsFrom(gSource);
    public IImage? GetBackingImage() => _innerGraphics.GetBackingImage();
     
    /// <summary>
    /// The device given to the inner graphics. It reads PseudoResolution on every call rather than
    /// caching it.
    /// </summary>
    class SvgDevice : ISkiaDevice
    {
        public float GetDpiX() => (PseudoResolution.Width);
        public float GetDpiY() => (PseudoResolution.Height);
        /// <summary>
        /// There is no pixel image behind an SVG canvas, so no backing image is returned.
        /// </summary>
        public IImage? GetBackingImage() => null;
        /// <summary>
        /// Reports vector technology, so callers can tell this output apart from bitmap targets.
        /// </summary>
        public GraphicsTechnology GetTechnology() => GraphicsTechnology.VectorGraphic;

        public bool IsAlphaChannelSupported() => true;

        public ResolutionInformation GetResolutionInformation()
        {
            // Logical dpi values are cast to int and so truncated, while physical values keep the
            // float. For example, 150 stays 150 in both, but 96.7 would give logical 96 and
            // physical 96.7.
            return new ResolutionInformation
            {
                LogicalDpiX = (int) GetDpiX(),
                LogicalDpiY = (int) GetDpiY(),
                PhysicalDpiX =  GetDpiX(),
                PhysicalDpiY =  GetDpiY(),
            };
        }
    }
}
