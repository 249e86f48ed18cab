/*
 * Implements IDrawingFactory on top of SkiaSharp, handing out Skia-backed bitmaps, graphics,
 * paths, regions and font metrics through one shared instance, Default, set to 96 dpi. Each
 * SkiaBitmap the factory builds receives the same metafile exporter the factory holds. Drawing
 * surfaces come from the SkiaBitmap they target, while the parameterless CreateGraphics returns
 * the nested Dummy, which carries only the factory's dpi. Font managers and private font
 * collections are forwarded to whichever factory Factories.Instance names, so those two calls fail
 * when that registered factory is this one. Text measurement is routed through the replaceable
 * static MeasureString delegate.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Text;
using SkiaSharp;
using System;
using System.IO;

namespace BriveVik.Drawing.Skia
{
    /// <summary>
    /// Factory whose bitmaps, graphics, paths and regions are Skia implementations; the constructor
    /// is private, so other code reaches it only through Default.
    /// </summary>
    public class SkiaFactory : IDrawingFactory
    {
        /// <summary>
        /// The one shared instance: 96 dpi for Dummy graphics, and a fresh MetafileOutput that
        /// every bitmap created through Default shares.
        /// </summary>
        public static readonly SkiaFactory Default = new SkiaFactory(96f, new MetafileOutput());
        /// <summary>
        /// Resolution given to each Dummy returned by the parameterless CreateGraphics; bitmaps
        /// created here do not receive it.
        /// </summary>
        private readonly float dpi;
        /// <summary>
        /// Exporter passed unchanged into each SkiaBitmap this factory constructs, whether from a
        /// stream, a file, another image, a size or a graphics object.
        /// </summary>
        private readonly IMetafileExport _metafileOutput;

        /// <summary>
        /// Pixel format used when a bitmap is requested by width and height alone.
        /// </summary>
        public const PixelFormat DefaultPixelFormat = PixelFormat.Format32bppArgb;

        /// <summary>
        /// Gets or sets a function to hand over to the skia factory
        /// Signature: Func&lt;string, Font, StringFormat, bool, SizeF&gt;.
        /// </summary>
        public static Func<string, Font, StringFormat, bool, SizeF> MeasureString { get; set; }

        /// <summary>
        /// Installs the default measuring delegate once, before Default or any other static member
        /// is first used, so MeasureString is never null unless a caller later assigns null.
        /// </summary>
        static SkiaFactory()
        {
            // The default delegate uses only the text and the font; the StringFormat and the
            // trailing bool are accepted and ignored.
            MeasureString = (s, font, stringFormat, _) =>
            {
                // Converts the library Font into a Skia paint object that carries the typeface and
                // size used for measuring.
                var paint = font.ToSkia();
                // MeasureText writes the text's bounding rectangle into r; only that rectangle is
                // used here, not the returned advance width.
                paint.MeasureText(s, out var r);
                // Returns the width and height of the measured bounds, for example a rectangle
                // from (0,-10) to (42,3) gives a size of 42 by 13.
                return new SizeF(r.Width, r.Height);
            };
        }

        /// <summary>
        /// Stores the resolution and the exporter; both fields are readonly, so a factory's
        /// settings are fixed for its lifetime.
        /// </summary>
        SkiaFactory(float dpi, IMetafileExport metafileOutput)
        {
            this.dpi = dpi;
            this._metafileOutput = metafileOutput;
        }

        /// <summary>
        /// Decodes a bitmap from the stream and hands it the shared metafile exporter.
        /// </summary>
        public IBitmap CreateBitmap(Stream stream) => SkiaBitmap.FromStream(stream, _metafileOutput);

        /// <summary>
        /// Converts any IImage to a Skia bitmap through the ToSkiaBitmap extension, then wraps it
        /// with the shared exporter.
        /// </summary>
        public IBitmap CreateBitmap(IImage original) => new SkiaBitmap(original.ToSkiaBitmap(), _metafileOutput);

        /// <summary>
        /// Loads a bitmap from the named file, again attaching the shared exporter.
        /// </summary>
        public IBitmap CreateBitmap(string filename) => SkiaBitmap.FromFile(filename, _metafileOutput);

        /// <summary>
        /// Shortcut for a blank bitmap in 32 bits per pixel with alpha, forwarding to the overload
        /// that takes an explicit format.
        /// </summary>
        public IBitmap CreateBitmap(int width, int height) => CreateBitmap(width, height, DefaultPixelFormat);

        /// <summary>
        /// Allocates a blank bitmap of the given size and pixel format, carrying the shared
        /// exporter.
        /// </summary>
        public IBitmap CreateBitmap(int width, int height, PixelFormat format) => new SkiaBitmap(width, height, format, _metafileOutput);

        /// <summary>
        /// Delegates to SkiaBitmap.Create11 with the size, the graphics object and the shared
        /// exporter.
        /// </summary>
        public IBitmap CreateBitmap(int width, int height, IGraphics g) => SkiaBitmap.Create11(width, height, g, _metafileOutput);

        public IBitmap CreateBitmap(int width, int height, int stride, PixelFormat format, IntPtr scan0) => throw new NotImplementedException();

        public IBitmap CreateBitmap(IImage original, Size newSize) => throw new NotImplementedException();

        public IBitmap CreateBitmap(IImage original, int width, int height) => throw new NotImplementedException();

        public IBitmap CreateBitmap(Size size, int[] pixelValues, Color[] colors) => throw new NotImplementedException();

        public IBitmap CreateBitmapFromHbitmap(IntPtr hbmp) => throw new NotImplementedException();

        /// <summary>
        /// Returns a new Dummy bound to this factory's dpi, a graphics object usable for reading
        /// DpiX without any backing image.
        /// </summary>
        public IGraphics CreateGraphics() => new Dummy(dpi);

        /// <summary>
        /// Obtains a drawing surface for an image; only Skia bitmaps can be drawn on by this
        /// factory.
        /// </summary>
        public BriveVik.Drawing.IGraphics CreateGraphics(IImage image)
        {
            // The pattern match fails for null as well as for non-Skia images, so both reach the
            // exception below.
            if (image is SkiaBitmap skiaBitmap)
            {
                // The bitmap builds its own graphics object, so drawing goes straight into that
                // bitmap.
                return skiaBitmap.CreateGraphics();
            }

            // Any image that is not a SkiaBitmap, including null, is rejected with
            // ArgumentOutOfRangeException rather than converted.
            throw new ArgumentOutOfRangeException();
        }

        public IGraphics CreateGraphicsFromHwnd(IntPtr hwnd) => throw new NotImplementedException();

        /// <summary>
        /// An empty path defaults to the alternate fill mode, where overlapping areas alternate
        /// between filled and unfilled.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath() => CreateGraphicsPath(FillMode.Alternate);

        /// <summary>
        /// All paths created by this factory come through SkiaGraphicsPath.Create with the
        /// requested fill mode.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(FillMode fillmode) => SkiaGraphicsPath.Create(fillmode);

        /// <summary>
        /// Builds a path from parallel arrays of points and their type bytes, using the alternate
        /// fill mode.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types)
        {
            // The empty path is created first so that InitializePath has a Skia path to append the
            // figures to.
            var path = CreateGraphicsPath();
            // Shared construction helper that reads each point with its type byte and adds the
            // resulting segments to the path.
            Drawing2D.Internal.GraphicsPathConstruction.InitializePath(path, points, types);
            return path;
        }

        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types) => throw new NotImplementedException();

        /// <summary>
        /// Same as the two-array overload but with a caller-chosen fill mode fixed before any
        /// points are added.
        /// </summary>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types,
            FillMode fillmode)
        {
            // The fill mode is set at creation here, so InitializePath only supplies geometry.
            var path = CreateGraphicsPath(fillmode);
            Drawing2D.Internal.GraphicsPathConstruction.InitializePath(path, points, types);
            return path;
        }

        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types, FillMode fillmode) =>
            throw new NotImplementedException();

        public IIcon CreateIcon(string file) => throw new NotImplementedException();

        public IIcon CreateIcon(IntPtr iconHandle) => throw new NotImplementedException();

        public IImage CreateImage(Stream stm) => throw new NotImplementedException();

        public IImage CreateImage(string filename) => throw new NotImplementedException();

        public IMetafile CreateMetafile() => throw new NotImplementedException();

        public IMetafile CreateMetafile(EmfType emftype) => throw new NotImplementedException();

        public IMetafile CreateMetafile(Rectangle rtBounds) => throw new NotImplementedException();

        public IMetafile CreateMetafile(Stream stream) => throw new NotImplementedException();

        public IMetafile CreateMetafile(string filename) => throw new NotImplementedException();

        public IMetafile CreateMetafile(byte[] bt) => throw new NotImplementedException();

        public IMetafile CreateMetafile(IntPtr hmf, bool deleteEmf) => throw new NotImplementedException();

        public IMetafile CreateMetafile(IGraphics referenceGraphics, EmfType emfType, string description) => throw new NotImplementedException();

        public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit) => throw new NotImplementedException();

        public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type) => throw new NotImplementedException();

        /// <summary>
        /// Creates a region with no size or shape arguments, backed by SkiaRegion.
        /// </summary>
        public IRegion CreateRegion() => new SkiaRegion();

        /// <summary>
        /// Region covering the area enclosed by the given path, as produced by SkiaRegion.FromPath.
        /// </summary>
        public IRegion CreateRegion(IGraphicsPath gp) => SkiaRegion.FromPath(gp);

        /// <summary>
        /// Region covering an integer rectangle.
        /// </summary>
        public IRegion CreateRegion(Rectangle rc) => SkiaRegion.FromRect(rc);

        /// <summary>
        /// Region covering a floating-point rectangle; both rectangle overloads go through
        /// SkiaRegion.FromRect.
        /// </summary>
        public IRegion CreateRegion(RectangleF rc) => SkiaRegion.FromRect(rc);

        public IRegion CreateRegion(IntPtr hrgn) => throw new NotImplementedException();

        public int GdipGetEmHeight(FontFamily family, FontStyle style) => throw new NotImplementedException();

        public bool GdipGetFontHeight(Font f, IGraphics gra, out float h) => throw new NotImplementedException();

        public bool GdipGetFontHeightGivenDPI(Font f, float dpi, out float h) => throw new NotImplementedException();

        public int GdipGetLineSpacing(FontFamily family, FontStyle style) => throw new NotImplementedException();

        public IBitmap GetBitmapIconForFile(string filename, Size s) => throw new NotImplementedException();

        public void GetFontReplacementNames(Font f, out string OriginalFontName, out string Name) =>
            throw new NotImplementedException();

        public IIcon GetIconForFile(string filename) => throw new NotImplementedException();

        /// <summary>
        /// Returns metrics that are computed lazily on first use; a null font throws
        /// ArgumentNullException from the SkiaFontMetrics constructor.
        /// </summary>
        public IFontMetrics GetFontMetrics(Font f) => new SkiaFontMetrics(f);

        public IMeasurementGraphicsSource GetMeasurementGraphicsSource() => throw new NotImplementedException();

        public IIcon GetSystemIcon(int id) => throw new NotImplementedException();

        public void RetrieveWindowsSystemColors() => throw new NotImplementedException();


        /// <summary>
        /// Font management is taken from the factory registered in Factories.Instance, so this
        /// factory needs another factory to be registered there.
        /// </summary>
        public FontManager GetFontManager()
        {
            // Reads the globally registered factory each call, so a later change of registration
            // takes effect immediately.
            var drawingFactory = Factories.Instance;
            // If the registered factory is this one, forwarding would call this same method again
            // and recurse without end, so it fails fast instead.
            if (ReferenceEquals(drawingFactory, this))
            {
                throw new InvalidOperationException(
                    "Cannot create a FontManager for the same factory");
            }

            // The returned FontManager belongs to the registered factory, not to this one.
            return drawingFactory.GetFontManager();
        }

        /// <summary>
        /// Creates a private font collection by forwarding to the registered factory, with the same
        /// guard as GetFontManager.
        /// </summary>
        public PrivateFontCollection CreatePrivateFontCollection()
        {
            var drawingFactory = Factories.Instance;
            // Same self-reference check: forwarding to this instance would re-enter this method
            // endlessly, so an InvalidOperationException is thrown instead.
            if (ReferenceEquals(drawingFactory, this))
            {
                throw new InvalidOperationException(
                    "Cannot create a FontManager for the same factory");
            }

            // The collection is built by the registered factory.
            return drawingFactory.CreatePrivateFontCollection();
        }


        /// <summary>
        /// Graphics object returned by the parameterless CreateGraphics; it has no backing image
        /// and its only state is the dpi it was given.
        /// </summary>
        public class Dummy : IGraphics, IDisposable, IHasDrawingFactory
        {
            /// <summary>
            /// Resolution copied from the creating factory, exposed through DpiX.
            /// </summary>
            private readonly float dpi;

            /// <summary>
            /// Stores the resolution; nothing else is set up, so there is nothing to draw into.
            /// </summary>
            public Dummy(float dpi) { this.dpi = dpi; }

            public IRegion Clip { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public RectangleF ClipBounds => throw new NotImplementedException();

            public CompositingMode CompositingMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public CompositingQuality CompositingQuality { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            /// <summary>
            /// Reports the resolution passed at construction, 96 for graphics obtained from
            /// SkiaFactory.Default.
            /// </summary>
            public float DpiX => dpi;

            public float DpiY => throw new NotImplementedException();

            public float DpiXSpecified => throw new NotImplementedException();

            public float DpiYSpecified => throw new NotImplementedException();

            public InterpolationMode InterpolationMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public bool IsClipEmpty => throw new NotImplementedException();

            public bool IsVisibleClipEmpty => throw new NotImplementedException();

            public float PageScale { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public GraphicsUnit PageUnit { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public PixelOffsetMode PixelOffsetMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public Point RenderingOrigin { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public SmoothingMode SmoothingMode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public int TextContrast { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public TextRenderingHint TextRenderingHint { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public Matrix Transform { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public RectangleF VisibleClipBounds => throw new NotImplementedException();

            public object PrintingHelper { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

            public bool IsMetafileGraphics => throw new NotImplementedException();

            public bool IsPrinting => throw new NotImplementedException();

            public bool IsXpsDocumentWriter => throw new NotImplementedException();

            public float PageToDeviceScale => throw new NotImplementedException();

            public Matrix PageToDeviceMatrix => throw new NotImplementedException();

            public IDrawingFactory DrawingFactory => throw new NotImplementedException();

            public void AddMetafileComment(byte[] data) => throw new NotImplementedException();

            public GraphicsContainer BeginContainer() => throw new NotImplementedException();

            public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect,
                GraphicsUnit unit) => throw new NotImplementedException();

            public void Clear(Color color) => throw new NotImplementedException();

            public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY,
                Size blockRegionSize, CopyPixelOperation copyPixelOperation) => throw new NotImplementedException();

            public void CopySettingsFrom(IGraphics gSource) => throw new NotImplementedException();

            /// <summary>
            /// Holds no unmanaged resources, so disposal does nothing and using blocks around a
            /// Dummy are harmless.
            /// </summary>
            public void Dispose() {}


            public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle,
                float sweepAngle) => throw new NotImplementedException();

            public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4,
                float y4) => throw new NotImplementedException();

            public void DrawBeziers(Pen pen, PointF[] points) =>
                throw new NotImplementedException();

            public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode) => throw new NotImplementedException();

            public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) =>
                throw new NotImplementedException();

            public void DrawEllipse(Pen pen, float x, float y, float width, float height) =>
                throw new NotImplementedException();

            public void DrawIcon(IIcon icon, Rectangle targetRect) => throw new NotImplementedException();

            public void DrawIcon(IIcon icon, int x, int y) => throw new NotImplementedException();

            public void DrawIconUnstretched(IIcon icon, Rectangle targetRect) => throw new NotImplementedException();

            public void DrawImage(IImage image, DrawImageArgsF args) => throw new NotImplementedException();

            public void DrawImageColorized(IImage image, RectangleF destRect, Color cOld, Color cNew) =>
                throw new NotImplementedException();

            public void DrawImageColorized(IImage image, PointF[] fptsDst, Color cOld, Color cNew) =>
                throw new NotImplementedException();

            public void DrawLine(Pen pen, float x1, float y1, float x2, float y2) =>
                throw new NotImplementedException();

            public void DrawLines(Pen pen, PointF[] points) => throw new NotImplementedException();

            public void DrawPath(Pen pen, IGraphicsPath path) => throw new NotImplementedException();

            public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle,
                float sweepAngle) => throw new NotImplementedException();

            public void DrawPolygon(Pen pen, PointF[] points) => throw new NotImplementedException();

            public void DrawRectangle(Pen pen, float x, float y, float width, float height) =>
                throw new NotImplementedException();

            public void DrawRectangles(Pen pen, RectangleF[] rects) => throw new NotImplementedException();

            public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle,
                StringFormat format) => throw new NotImplementedException();

            public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) =>
                throw new NotImplementedException();

            public void EndContainer(GraphicsContainer container) => throw new NotImplementedException();

            public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF e) =>
                throw new NotImplementedException();

            public void ExcludeClip(IRegion region) => throw new NotImplementedException();

            public void ExcludeClip(Rectangle rect) => throw new NotImplementedException();

            public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension) => throw new NotImplementedException();

            public void FillEllipse(Brush brush, float x, float y, float width, float height) =>
                throw new NotImplementedException();

            public void FillPath(Brush brush, IGraphicsPath path) => throw new NotImplementedException();

            public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle,
                float sweepAngle) => throw new NotImplementedException();

            public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) =>
                throw new NotImplementedException();

            public void FillRectangle(Brush brush, float x, float y, float width, float height) =>
                throw new NotImplementedException();

            public void FillRectangles(Brush brush, RectangleF[] rects) => throw new NotImplementedException();

            public void FillRegion(Brush brush, IRegion region) => throw new NotImplementedException();

            public void Flush() => throw new NotImplementedException();

            public IImage GetBackingImage() => throw new NotImplementedException();

            public object GetContextInfo() => throw new NotImplementedException();

            public float GetFactor(GraphicsUnit guFrom, GraphicsUnit guTo, float fDpi) =>
                throw new NotImplementedException();

            public IntPtr GetHdc() => throw new NotImplementedException();

            public object GetID() => throw new NotImplementedException();

            public Color GetNearestColor(Color color) => throw new NotImplementedException();

            public ResolutionInformation GetResolutionInformation() => throw new NotImplementedException();

            public GraphicsTechnology GetTechnology() => throw new NotImplementedException();

            public float GetUnitPerInchFactor(GraphicsUnit gu, float fDpi) => throw new NotImplementedException();

            public void IntersectClip(RectangleF rect) => throw new NotImplementedException();

            public void IntersectClip(IRegion region) => throw new NotImplementedException();

            public bool IsAlphaChannelSupported() => throw new NotImplementedException();

            public bool IsOutputSuspended() => throw new NotImplementedException();

            public bool IsVisible(float x, float y) => throw new NotImplementedException();

            public bool IsVisible(float x, float y, float width, float height) => throw new NotImplementedException();

            public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect,
                StringFormat stringFormat) => throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font) => throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, int width) => throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, SizeF layoutArea) => throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, int width, StringFormat format) =>
                throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) =>
                throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) =>
                throw new NotImplementedException();

            public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat,
                out int charactersFitted, out int linesFilled) => throw new NotImplementedException();

            public void MultiplyTransform(Matrix matrix, MatrixOrder order) => throw new NotImplementedException();

            public void ReleaseHdc() => throw new NotImplementedException();

            public void ReleaseHdc(IntPtr hdc) => throw new NotImplementedException();

            public void ResetClip() => throw new NotImplementedException();

            public void ResetTransform() => throw new NotImplementedException();

            public void Restore(GraphicsState gstate) => throw new NotImplementedException();

            public void ResumeOutput() => throw new NotImplementedException();

            public void RotateTransform(float angle, MatrixOrder order) => throw new NotImplementedException();

            public GraphicsState Save() => throw new NotImplementedException();

            public void ScaleTransform(float sx, float sy, MatrixOrder order) => throw new NotImplementedException();

            public void SetClip(IGraphics g) => throw new NotImplementedException();

            public void SetClip(IGraphicsPath path) => throw new NotImplementedException();

            public void SetClip(IGraphics g, CombineMode combineMode) => throw new NotImplementedException();

            public void SetClip(IRegion region, CombineMode combineMode) => throw new NotImplementedException();

            public void SetClip(IGraphicsPath path, CombineMode combineMode) => throw new NotImplementedException();

            public void SetClip(RectangleF rect, CombineMode combineMode) => throw new NotImplementedException();

            public void SuspendOutput() => throw new NotImplementedException();

            public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts) =>
                throw new NotImplementedException();

            public void TranslateClip(float dx, float dy) => throw new NotImplementedException();

            public void TranslateTransform(float dx, float dy, MatrixOrder order) => throw new NotImplementedException();
        }
    }
}
