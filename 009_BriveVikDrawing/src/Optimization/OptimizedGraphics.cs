/*
 * Wraps another IGraphics and batches consecutive pen draws and brush fills that share a pen,
 * brush and transform into one graphics path, which reaches the inner graphics as a single
 * FillPath and DrawPath. Each batchable call goes through CheckFlush, which counts the operation
 * and compares pen, brush and transform with the batch in progress. It then either starts a new
 * figure in the shared path, or calls Flush and adopts clones of the new pen and brush. Flush
 * paints the pending path under the transform that was current when the batch began, then resets
 * the batch state. Setters that change how pixels land (clip, compositing, smoothing and the like)
 * flush first so queued shapes keep the old settings, while transform changes are only noted and
 * compared lazily.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;
using System;
using System.Collections.Generic;
namespace BriveVik.Drawing.Optimization
{
    /// <summary>
    /// Drawing calls append to CurrentPath instead of painting at once, so anything that must
    /// appear on the output requires Flush or Dispose.
    /// </summary>
    public class OptimizedGraphics : IGraphics, IDisposable, IHasDrawingFactory
    {
        /// <summary>
        /// Static, so shared by every instance. CheckFlush compares the point count before the new
        /// figure is added, so a batch can pass this limit by one figure: 32,000 points plus a
        /// 1,000-point polygon leaves 33,000 in the path.
        /// </summary>
        public static uint MaxPathPoints { get; set; } = (uint)short.MaxValue;
        /// <summary>
        /// Static batch size limit. CurrentFigures is reset to 0 by a flush that happens inside
        /// CheckFlush, after it was incremented, so the figure that triggered the flush counts as 0
        /// and calls 1 to 999 follow it. The call that reaches 1000 flushes, so a batch holds at
        /// most 1000 figures.
        /// </summary>
        public static uint MaxFigures { get; set; } = 1000;

        /// <summary>
        /// Counts every call that went through CheckFlush, merged or not; read only by
        /// OptimizationAmount.
        /// </summary>
        private long DrawingOperations;
        /// <summary>
        /// Counts the calls that joined the existing batch without a flush.
        /// </summary>
        private long OptimizedOperations;
        /// <summary>
        /// Figures added since the last Flush; compared with MaxFigures.
        /// </summary>
        private long CurrentFigures;

        /// <summary>
        /// Every member forwards to InnerGraphics, so a null argument is rejected here instead of
        /// failing on first use.
        /// </summary>
        public OptimizedGraphics(IGraphics graphics)
        {
            InnerGraphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
        }

        /// <summary>
        /// Either comparer may be null, in which case the matching Equals overload falls back to
        /// reference equality.
        /// </summary>
        public OptimizedGraphics(IGraphics graphics, IEqualityComparer<Pen> penComparer, IEqualityComparer<Brush> brushComparer, bool useForTransparentOutput)
            : this(graphics)
        {

            PenComparer = penComparer;
            BrushComparer = brushComparer;
            UseForTransparentOutput = useForTransparentOutput;
        }

        /// <summary>
        /// Only paints what is still queued; the inner graphics is not disposed here and stays with
        /// the caller.
        /// </summary>
        public void Dispose()
        {
            Flush();
        }

        public IGraphics InnerGraphics { get; internal set; }

        public IEqualityComparer<Pen> PenComparer { get; set; }

        public IEqualityComparer<Brush> BrushComparer { get; set; }

        /// <summary>
        /// When false, a pen or solid brush whose alpha is below 255 never matches, so each
        /// translucent shape flushes on its own. Overlapping shapes merged into one path would be
        /// blended once instead of once per shape.
        /// </summary>
        public bool UseForTransparentOutput { get; set; }

        public object GetID() => InnerGraphics.GetID();

        public IRegion Clip
        {
            get
            {
                return InnerGraphics.Clip;
            }
            set
            {
                // The clip applies to the whole path when it is painted, so queued shapes must be
                // drawn under the old clip before it changes.
                Flush();
                InnerGraphics.Clip = value;
            }
        }

        public RectangleF ClipBounds
        {
            get
            {
                return InnerGraphics.ClipBounds;
            }
        }

        public CompositingMode CompositingMode
        {
            get
            {
                return InnerGraphics.CompositingMode;
            }
            set
            {
                // Like the other rendering-setting setters, this flushes so the pending batch is
                // rendered with the mode in force when its shapes were queued.
                Flush();
                InnerGraphics.CompositingMode = value;
            }
        }

        public CompositingQuality CompositingQuality
        {
            get
            {
                return InnerGraphics.CompositingQuality;
            }
            set
            {
                Flush();
                InnerGraphics.CompositingQuality = value;
            }
        }

        public float DpiX
        {
            get
            {
                return InnerGraphics.DpiX;
            }
        }

        public float DpiY
        {
            get
            {
                return InnerGraphics.DpiY;
            }
        }

        public float DpiXSpecified
        {
            get
            {
                return InnerGraphics.DpiXSpecified;
            }
        }

        public float DpiYSpecified
        {
            get
            {
                return InnerGraphics.DpiYSpecified;
            }
        }

        public InterpolationMode InterpolationMode
        {
            get
            {
                return InnerGraphics.InterpolationMode;
            }
            set
            {
                Flush();
                InnerGraphics.InterpolationMode = value;
            }
        }

        public bool IsClipEmpty
        {
            get
            {
                return InnerGraphics.IsClipEmpty;
            }
        }

        public bool IsVisibleClipEmpty
        {
            get
            {
                return InnerGraphics.IsVisibleClipEmpty;
            }
        }

        public float PageScale
        {
            get
            {
                return InnerGraphics.PageScale;
            }
            set
            {
                Flush();
                InnerGraphics.PageScale = value;
            }
        }

        public GraphicsUnit PageUnit
        {
            get
            {
                return InnerGraphics.PageUnit;
            }
            set
            {
                Flush();
                InnerGraphics.PageUnit = value;
            }
        }

        public PixelOffsetMode PixelOffsetMode
        {
            get
            {
                return InnerGraphics.PixelOffsetMode;
            }
            set
            {
                Flush();
                InnerGraphics.PixelOffsetMode = value;
            }
        }

        public Point RenderingOrigin
        {
            get
            {
                return InnerGraphics.RenderingOrigin;
            }
            set
            {
                Flush();
                InnerGraphics.RenderingOrigin = value;
            }
        }

        public SmoothingMode SmoothingMode
        {
            get
            {
                return InnerGraphics.SmoothingMode;
            }
            set
            {
                Flush();
                InnerGraphics.SmoothingMode = value;
            }
        }

        public int TextContrast
        {
            get
            {
                return InnerGraphics.TextContrast;
            }
            set
            {
                Flush();
                InnerGraphics.TextContrast = value;
            }
        }

        public TextRenderingHint TextRenderingHint
        {
            get
            {
                return InnerGraphics.TextRenderingHint;
            }
            set
            {
                Flush();
                InnerGraphics.TextRenderingHint = value;
            }
        }

        private void InvalidateCachedTransform()
        {
            _cachedTransform = null;
        }
        /// <summary>
        /// Holds the inner transform between changes so that the repeated comparisons in CheckFlush
        /// and Flush do not query the inner graphics each time. Null means stale.
        /// </summary>
        Matrix _cachedTransform;
        public Matrix Transform
        {
            get
            {
                if (_cachedTransform is null)
                    _cachedTransform = InnerGraphics.Transform;

                // A clone is returned so a caller that mutates the matrix cannot alter the cache.
                return _cachedTransform.Clone();
            }
            set
            {
                // An unchanged value skips TransformChanged, so no later comparison or flush is
                // triggered.
                if (InnerGraphics.Transform == value)
                {
                    return;
                }
                // The transform change is not flushed here; CheckFlush compares matrices on the
                // next draw and flushes only if they really differ.
                TransformChanged();
                InnerGraphics.Transform = value;
            }
        }

        public RectangleF VisibleClipBounds
        {
            get
            {
                return InnerGraphics.VisibleClipBounds;
            }
        }

        public void AddMetafileComment(byte[] data)
        {
            InnerGraphics.AddMetafileComment(data);
        }

        public GraphicsContainer BeginContainer()
        {
            Flush();
            var container = InnerGraphics.BeginContainer();
            // A container can start with a different transform, so the cache is dropped and the
            // next draw compares matrices.
            TransformChanged();
            return container;
        }

        public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit)
        {
            Flush();
            var container = InnerGraphics.BeginContainer(dstrect, srcrect, unit);
            TransformChanged();
            return container;
        }

        public void Clear(Color color)
        {
            // Without this flush, shapes queued before the clear would be painted on top of it
            // later.
            Flush();
            InnerGraphics.Clear(color);
        }

        public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation)
        {
            Flush();
            InnerGraphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, blockRegionSize, copyPixelOperation);
        }

        /// <summary>
        /// A clone of the pen for the current batch, owned by this instance and disposed in Flush,
        /// so callers may dispose or change their own pen right after a draw call.
        /// </summary>
        public Pen CurrentPen { get; private set; }

        public Brush CurrentBrush { get; private set; }

        /// <summary>
        /// The transform in force when the current batch started; the path's coordinates are in
        /// this space.
        /// </summary>
        Matrix CurrentTransform { get; set; }

        /// <summary>
        /// Set whenever a call might have altered the transform, so the matrix comparison runs only
        /// after such calls.
        /// </summary>
        bool HintTransformChange { get; set; }

        /// <summary>
        /// The shared path that collects the batch. It is created lazily by the first Flush and
        /// reused afterwards by resetting it.
        /// </summary>
        public IGraphicsPath CurrentPath { get; private set; }

        /// <summary>
        /// Decides whether a new pen can join the batch: both null match, one null does not, and a
        /// translucent pen never matches unless UseForTransparentOutput is set.
        /// </summary>
        bool Equals(Pen p1, Pen p2)
        {
            if (p1 == null && p2 == null)
            {
                return true;
            }

            if (p1 == null || p2 == null)
            {
                return false;
            }

            if (UseForTransparentOutput == false)
            {
                if (p1.Color.A != 255)
                    return false;
            }

            if (PenComparer != null)
            {
                return PenComparer.Equals(p1, p2);
            }

            // Without a comparer only the very same instance matches.
            return ReferenceEquals(p1, p2);
        }

        bool Equals(Brush p1, Brush p2)
        {
            if (p1 == null && p2 == null)
            {
                return true;
            }

            if (p1 == null || p2 == null)
            {
                return false;
            }

            if (UseForTransparentOutput == false)
            {
                // Only a SolidBrush has its alpha checked; other brush kinds go straight to the
                // comparer or reference test.
                if (p1 is SolidBrush sb)
                {
                    if (sb.Color.A != 255)
                        return false;
                }
            }

            if (BrushComparer != null)
            {
                return BrushComparer.Equals(p1, p2);
            }

            return ReferenceEquals(p1, p2);
        }

        /// <summary>
        /// Compares the six affine elements by value, so two distinct matrix objects with equal
        /// elements count as equal.
        /// </summary>
        bool Equals(Matrix m1, Matrix m2)
        {                               
            if (m1 == null && m2 == null)
            {
                return true;
            }

            if (m1 == null || m2 == null)
            {
                return false;
            }

            var e1 = m1.Elements;
            var e2 = m2.Elements;
            for (int i = 0; i < 6; i++)
            {
                if (e1[i] != e2[i])
                {
                    return false;
                }
            }

            return true;
            
        }

        /// <summary>
        /// Both steps are needed: the cache must be refreshed and CheckFlush must know to compare
        /// against CurrentTransform.
        /// </summary>
        void TransformChanged()
        {
            InvalidateCachedTransform();
            HintTransformChange = true;
        }

        /// <summary>
        /// Share of drawing calls merged into an existing batch: 10 calls with 7 merged gives 0.7.
        /// Returns 1 before any call was counted.
        /// </summary>
        public float OptimizationAmount
        {
            get
            {
                if (DrawingOperations == 0f)
                    return 1f;

                return (float)OptimizedOperations / (float)DrawingOperations;
            }
        }

        /// <summary>
        /// Decides, before a figure is appended to CurrentPath, whether that figure can join the
        /// pending batch.
        /// </summary>
        private void CheckFlush(Pen pen, Brush brush)
        {
            DrawingOperations++;
            CurrentFigures++;

            // A draw call passes a null brush and a fill passes a null pen, so switching between
            // outlining and filling also starts a new batch.
            bool flushNeeded = !Equals(pen, CurrentPen) || !Equals(brush, CurrentBrush);
            // Reading Transform refreshes the cache from the inner graphics when a change was
            // hinted.
            flushNeeded |= HintTransformChange && !Equals(Transform, CurrentTransform);                                 
            flushNeeded |= (CurrentPath?.PointCount ?? 0) >= MaxPathPoints;
            flushNeeded |= CurrentFigures >= MaxFigures;
                       
            // On a merge the new shape becomes its own figure, so it is not connected to the
            // previous shape's last point.
            if (!flushNeeded)
            {
                OptimizedOperations++;
                CurrentPath?.StartFigure();
                return;
            }

            // Flush paints the old batch with the old pen and brush, then clears them; the new
            // ones must be stored afterwards or Flush would dispose them.
            Flush();
            // Cloned so the batch keeps the pen's settings even if the caller changes or disposes
            // its instance.
            CurrentPen = (Pen)pen?.Clone();
            CurrentBrush = (Brush)brush?.Clone();
        }

        /// <summary>
        /// When set, each flushed batch also draws its bounds in green, which shows how shapes were
        /// grouped.
        /// </summary>
        public bool DebugMode { get; set; } = false;

        public void Flush()
        {
            // An empty or missing path has nothing to paint; the else branch only makes sure a
            // path exists.
            if (CurrentPath != null && CurrentPath.PointCount > 0)
            {
                if (DebugMode)
                {
                    var pathBounds = CurrentPath.GetBounds();
                    InnerGraphics.DrawRectangle(Pens.Green, pathBounds);
                    var transformedRect = InnerGraphics.Transform.TransformRectangle(pathBounds);

                    // Maps the device origin back through the inverse inner transform and draws a
                    // line from there to the transformed top-left of the bounds.
                    var innerOrigin = PointF.Empty.TransformPoint(InnerGraphics.Transform.Inverted());
                    InnerGraphics.DrawLine(Pens.Green, innerOrigin, transformedRect.TopLeft);
                }

                // The inner transform may already hold a newer matrix. The path was recorded under
                // CurrentTransform, so that one is set for painting and the newer one is put back
                // afterwards.
                bool hadToSwapMatrix = HintTransformChange && !Equals(Transform, CurrentTransform);
                Matrix swapMatrix = null;
                if (hadToSwapMatrix)
                {           
                    swapMatrix = Transform;
                    InnerGraphics.Transform = CurrentTransform;
                }
                try
                {

                    // Fill comes before outline so the pen stroke stays visible on top of the
                    // fill.
                    if (CurrentBrush != null)
                    {
                        InnerGraphics.FillPath(CurrentBrush, CurrentPath);
                    }

                    if (CurrentPen != null)
                    {
                        InnerGraphics.DrawPath(CurrentPen, CurrentPath);
                    }
                }
                finally
                {
                    // The finally block restores the transform and empties the path even if
                    // painting throws, so the wrapper is not left in a mixed state.
                    if (hadToSwapMatrix)
                        InnerGraphics.Transform = swapMatrix;

                    CurrentPath.Reset();
                    // The path is reused, and merged fills rely on it being Winding.
                    CurrentPath.FillMode = Drawing2D.FillMode.Winding;
                }
            }
            else
            {
                // Replaces a missing or empty path; it is set to Winding like a reused one.
                CurrentPath = DrawingFactory.CreateGraphicsPath();
                CurrentPath.FillMode = FillMode.Winding;
            }
            // The pen and brush are clones made by CheckFlush, so disposing them here touches no
            // caller object.
            CurrentPen?.Dispose();
            CurrentPen = null;
            CurrentBrush?.Dispose();
            CurrentBrush = null;
            // The next batch starts in the transform in force now, and the hint is cleared because
            // the two are equal again.
            CurrentTransform = Transform.Clone();
            HintTransformChange = false;
            CurrentFigures = 0;

            // The inner graphics may buffer too, so the flush is passed on.
            InnerGraphics.Flush();
        }       

        public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            // While output is suspended, the call is neither counted nor queued.
            if (IsOutputSuspended())
                return;

            // CheckFlush must run first, since it may paint and reset CurrentPath or create it.
            CheckFlush(pen, null);
            CurrentPath.AddArc(x, y, width, height, startAngle, sweepAngle);
        }

        public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
        }

        public void DrawBeziers(Pen pen, PointF[] points)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddBeziers(points);
        }

        public void DrawClosedCurve(Pen pen, PointF[] points, float tension, Drawing2D.FillMode fillMode)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddClosedCurve(points, tension);
        }

        public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddCurve(points, offset, numberOfSegments, tension);
        }

        public void DrawEllipse(Pen pen, float x, float y, float width, float height)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddEllipse(x, y, width, height);
        }

        public void DrawIcon(IIcon icon, Rectangle targetRect)
        {
            if (IsOutputSuspended())
                return;

            // An icon cannot be merged into a path, so the queue is painted first to keep earlier
            // shapes beneath it.
            Flush();
            InnerGraphics.DrawIcon(icon, targetRect);
        }

        public void DrawIcon(IIcon icon, int x, int y)
        {
            if (IsOutputSuspended())
                return;

            Flush();
            InnerGraphics.DrawIcon(icon, x, y);
        }

        public void DrawIconUnstretched(IIcon icon, Rectangle targetRect)
        {
            if (IsOutputSuspended())
                return;

            Flush();
            InnerGraphics.DrawIconUnstretched(icon, targetRect);
        }

        public void DrawImage(IImage image, DrawImageArgsF args)
        {
            if (IsOutputSuspended())
                return;

            Flush();
            InnerGraphics.DrawImage(image, args);
        }

        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            // Each draw call adds its shape as a separate figure started by CheckFlush, so
            // consecutive lines are not joined into one polyline.
            CurrentPath.AddLine(x1, y1, x2, y2);
        }

        public void DrawLines(Pen pen, PointF[] points)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddLines(points);
        }

        public void DrawPath(Pen pen, IGraphicsPath path)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            // The added path is not connected to the previous figure, matching the separate
            // figures made by the other draw calls.
            CurrentPath.AddPath(path, false);
        }

        public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddPie(x, y, width, height, startAngle, sweepAngle);
        }

        public void DrawPolygon(Pen pen, PointF[] points)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddPolygon(points);
        }

        public void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(pen, null);
            CurrentPath.AddRectangle(new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Checked before the suspension test, so an invalid font throws even while output is
        /// suspended.
        /// </summary>
        static void ThrowIfInvalidFont(Font font, string argName)
        { 
            if (font is null)
                throw new ArgumentNullException(argName);

            // 10E6 is ten million; anything larger is rejected.
            if(font.Size > 10E6)
                throw new ArgumentOutOfRangeException(argName, "Font size > 10E6");
        }
        
        public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            ThrowIfInvalidFont(font, nameof(font));
            if (IsOutputSuspended())
                return;

            // Text is queued as glyph outlines filled with the brush, so it batches with other
            // fills of the same brush.
            CheckFlush(null, brush);
            CurrentPath.AddString(s, font.FontFamily, (int)font.Style, GetEmSize(font), layoutRectangle, format);
        }

        public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
        {
            ThrowIfInvalidFont(font, nameof(font));
            if (IsOutputSuspended())
                return;

            CheckFlush(null, brush);
            CurrentPath.AddString(s, font.FontFamily, (int)font.Style, GetEmSize(font), new PointF(x, y), format);
        }

        // AddString takes the em size in world units, as the inner DrawString would draw the
        // font: its size in its unit converted to page units (e.g. 12 pt is 16 at 96 dpi).
        private float GetEmSize(Font font)
        {
            return font.Size * CommonSupport.GraphicsUnitSupport.GetDestPerSrcUnits(font.Unit, GraphicsUnit.Pixel, DpiY)
                   / this.GetPageToDeviceScale();
        }

        public void EndContainer(GraphicsContainer container)
        {
            Flush();
            InnerGraphics.EndContainer(container);
            // Ending a container restores an earlier transform, so the cache is dropped after the
            // inner call.
            TransformChanged();
        }

        public void EnumerateMetafile(Imaging.IMetafile metafile, EnumerateMetafileArgsF e)
        {
            Flush();
            InnerGraphics.EnumerateMetafile(metafile, e);
        }

        public void ExcludeClip(IRegion region)
        {
            Flush();
            InnerGraphics.ExcludeClip(region);
        }

        public void ExcludeClip(Rectangle rect)
        {
            Flush();
            InnerGraphics.ExcludeClip(rect);
        }

        public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension)
        {
            if (IsOutputSuspended())
                return;

            // A closed curve fill is sent directly, so pending shapes are painted first to keep
            // drawing order.
            Flush();
            InnerGraphics.FillClosedCurve(brush, points, fillmode, tension);
        }

        public void FillEllipse(Brush brush, float x, float y, float width, float height)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(null, brush);
            CurrentPath.AddEllipse(x, y, width, height);
        }

        public void FillPath(Brush brush, IGraphicsPath path)
        {
            if (IsOutputSuspended())
                return;

            // An Alternate path merged into the Winding batch would lose its holes, so it is
            // painted directly after a flush.
            if (path.FillMode == FillMode.Alternate)
            {
                Flush();
                InnerGraphics.FillPath(brush, path);
                return;
            }

            CheckFlush(null, brush);
            CurrentPath.AddPath(path, false);
        }

        public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(null, brush);
            CurrentPath.AddPie(x, y, width, height, startAngle, sweepAngle);
        }

        public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode)
        {
            if (IsOutputSuspended())
                return;

            // The merged path fills with Winding. An Alternate polygon would lose its holes if
            // merged, so it is drawn on its own after a flush.
            if (fillMode == FillMode.Alternate)
            {
                Flush();
                InnerGraphics.FillPolygon(brush, points, fillMode);
                return;
            }

            CheckFlush(null, brush);
            // After a flush or reuse, CurrentPath is Winding, so a Winding polygon is added
            // directly.
            if (fillMode == CurrentPath.FillMode)
            {
                CurrentPath.AddPolygon(points);
                return;
            }

            // A mode other than the path's own goes into a separate subpath built with that mode,
            // which is then merged into the batch.
            var path = DrawingFactory.CreateGraphicsPath(fillMode);
            path.AddPolygon(points);
            CurrentPath.AddPath(path, false);
        }

        public void FillRectangle(Brush brush, float x, float y, float width, float height)
        {
            if (IsOutputSuspended())
                return;

            CheckFlush(null, brush);
            CurrentPath.AddRectangle(new RectangleF(x, y, width, height));
        }

        public void FillRegion(Brush brush, IRegion region)
        {
            if (IsOutputSuspended())
                return;

            // A region is not added to the path, so it is filled directly once the queue is
            // painted.
            Flush();
            InnerGraphics.FillRegion(brush, region);
        }

        public Color GetNearestColor(Color color)
        {
            return InnerGraphics.GetNearestColor(color);
        }

        public void IntersectClip(RectangleF rect)
        {
            Flush();
            InnerGraphics.IntersectClip(rect);
        }

        public void IntersectClip(IRegion region)
        {
            Flush();
            InnerGraphics.IntersectClip(region);
        }

        /// <summary>
        /// Queries read the inner state directly; they paint nothing and need no flush.
        /// </summary>
        public bool IsVisible(float x, float y)
        {
            return InnerGraphics.IsVisible(x, y);
        }

        public bool IsVisible(float x, float y, float width, float height)
        {
            return InnerGraphics.IsVisible(x, y, width, height);
        }

        public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat)
        {
            return InnerGraphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
        }

        public SizeF MeasureString(string text, Font font)
        {
            return InnerGraphics.MeasureString(text, font);
        }

        public SizeF MeasureString(string text, Font font, int width)
        {
            return InnerGraphics.MeasureString(text, font, width);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea)
        {
            return InnerGraphics.MeasureString(text, font, layoutArea);
        }

        public SizeF MeasureString(string text, Font font, int width, StringFormat format)
        {
            return InnerGraphics.MeasureString(text, font, width, format);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
        {
            return InnerGraphics.MeasureString(text, font, layoutArea, stringFormat);
        }

        public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat)
        {
            return InnerGraphics.MeasureString(text, font, origin, stringFormat);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled)
        {
            return InnerGraphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
        }

        public void MultiplyTransform(Matrix matrix, MatrixOrder order)
        {
            // Transform calls only mark the change; a flush happens at the next draw if the matrix
            // really differs.
            TransformChanged();
            InnerGraphics.MultiplyTransform(matrix, order);
        }

        public void ResetClip()
        {
            Flush();
            InnerGraphics.ResetClip();
        }

        public void ResetTransform()
        {
            TransformChanged();
            InnerGraphics.ResetTransform();
        }

        public void Restore(GraphicsState gstate)
        {
            // The restored state may carry another clip and transform, so queued shapes are
            // painted first and the cached transform is dropped.
            Flush();
            InvalidateCachedTransform();
            InnerGraphics.Restore(gstate);
        }

        public void RotateTransform(float angle, MatrixOrder order)
        {
            TransformChanged();
            InnerGraphics.RotateTransform(angle, order);
        }

        /// <summary>
        /// Saving changes nothing drawn, so the queue stays pending.
        /// </summary>
        public GraphicsState Save()
        {
            return InnerGraphics.Save();
        }

        public void ScaleTransform(float sx, float sy, MatrixOrder order)
        {
            TransformChanged();
            InnerGraphics.ScaleTransform(sx, sy, order);
        }

        public void SetClip(IGraphics g)
        {
            Flush();
            InnerGraphics.SetClip(g);
        }

        public void SetClip(IGraphicsPath path)
        {
            Flush();
            InnerGraphics.SetClip(path);
        }

        public void SetClip(IGraphics g, CombineMode combineMode)
        {
            Flush();
            InnerGraphics.SetClip(g, combineMode);
        }

        public void SetClip(IRegion region, CombineMode combineMode)
        {
            Flush();
            InnerGraphics.SetClip(region, combineMode);
        }

        public void SetClip(IGraphicsPath path, CombineMode combineMode)
        {
            Flush();
            InnerGraphics.SetClip(path, combineMode);
        }

        public void SetClip(RectangleF rect, CombineMode combineMode)
        {
            Flush();
            InnerGraphics.SetClip(rect, combineMode);
        }

        public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts)
        {
            InnerGraphics.TransformPoints(destSpace, srcSpace, pts);
        }

        public void TranslateClip(float dx, float dy)
        {
            Flush();
            InnerGraphics.TranslateClip(dx, dy);
        }

        public void TranslateTransform(float dx, float dy, MatrixOrder order)
        {
            TransformChanged();
            InnerGraphics.TranslateTransform(dx, dy, order);
        }

        public object PrintingHelper
        {
            get => InnerGraphics.PrintingHelper;
            set => InnerGraphics.PrintingHelper = value;
        }

        public GraphicsTechnology GetTechnology() => InnerGraphics.GetTechnology();

        /// <summary>
        /// Suspension is kept by the inner graphics; every draw call here checks IsOutputSuspended
        /// before queuing.
        /// </summary>
        public void SuspendOutput() => InnerGraphics.SuspendOutput();

        public void ResumeOutput() => InnerGraphics.ResumeOutput();

        public bool IsOutputSuspended() => InnerGraphics.IsOutputSuspended();

        public bool IsAlphaChannelSupported() => InnerGraphics.IsAlphaChannelSupported();

        public ResolutionInformation GetResolutionInformation() => InnerGraphics.GetResolutionInformation();

        public void CopySettingsFrom(IGraphics gSource)
        {
            Flush();
            InnerGraphics.CopySettingsFrom(gSource);
            // Copied settings may include a new transform, so the cache is dropped and the next
            // draw compares matrices.
            TransformChanged();
        }

        public IImage GetBackingImage() => InnerGraphics.GetBackingImage();

        /// <summary>
        /// Paths for the batch and for non-Winding polygons are created through this factory, so
        /// they match the inner graphics.
        /// </summary>
        public IDrawingFactory DrawingFactory => InnerGraphics.DrawingFactory;
    }
}
