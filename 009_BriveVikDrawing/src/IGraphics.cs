/*
 * Declares what every drawing surface of the layer offers, grouped into output suspension, clip,
 * settings, transform, saved state, drawing, text measuring and device information. Clip,
 * transform and settings are read and written as properties of the surface. Save and
 * BeginContainer return tokens that lead back to an earlier state. All coordinates here are
 * floats; a caller with integer data reaches IIntegerGraphics only when the implementer also
 * provides it. Disposing the surface ends its use.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing
{
    /// <summary>
    /// The drawing surface of this layer, implemented by the back ends (WFGraphics over GDI+,
    /// SkiaGraphics over Skia) and by wrappers such as OptimizedGraphics. Only the float
    /// overloads are members; the integer ones are in IIntegerGraphics and the convenience forms
    /// are extension methods (IGraphicsExtensions).
    /// </summary>
    public interface IGraphics : IDisposable, IHasDrawingFactory
    {
        #region Output suspension
        /// <summary>
        /// SuspendOutput and ResumeOutput come as a pair around a stretch of calls;
        /// IsOutputSuspended reports which of the two states the surface is in.
        /// </summary>
        void SuspendOutput();
        void ResumeOutput();
        bool IsOutputSuspended();
        #endregion

        #region Clip
        /// <summary>
        /// The clip members read, replace, narrow, widen or shift the area that drawing is held to.
        /// The CombineMode overloads say how the new rectangle, path, region or other surface's
        /// clip is joined with the current clip.
        /// </summary>
        IRegion Clip { get; set; }
        RectangleF ClipBounds { get; }
        bool IsClipEmpty { get; }
        bool IsVisibleClipEmpty { get; }
        RectangleF VisibleClipBounds { get; }
        void ExcludeClip(Rectangle rect);
        void ExcludeClip(IRegion region);
        void IntersectClip(IRegion region);
        void IntersectClip(RectangleF rect);
        void ResetClip();
        void SetClip(IGraphics g);
        void SetClip(IGraphicsPath path);
        void SetClip(IGraphics g, CombineMode combineMode);
        void SetClip(IRegion region, CombineMode combineMode);
        void SetClip(IGraphicsPath path, CombineMode combineMode);
        void SetClip(RectangleF rect, CombineMode combineMode);
        void TranslateClip(float dx, float dy);
        bool IsVisible(float x, float y);
        bool IsVisible(float x, float y, float width, float height);
        #endregion

        #region Settings
        CompositingMode CompositingMode { get; set; }
        CompositingQuality CompositingQuality { get; set; }
        float DpiX { get; }
        float DpiY { get; }
        /// <summary>
        /// The resolution the surface was created for, which may differ from DpiX on printers
        /// and metafiles.
        /// </summary>
        float DpiXSpecified { get; }
        float DpiYSpecified { get; }
        InterpolationMode InterpolationMode { get; set; }
        float PageScale { get; set; }
        GraphicsUnit PageUnit { get; set; }
        PixelOffsetMode PixelOffsetMode { get; set; }
        Point RenderingOrigin { get; set; }
        SmoothingMode SmoothingMode { get; set; }
        int TextContrast { get; set; }
        TextRenderingHint TextRenderingHint { get; set; }
        /// <summary>
        /// Free slot for the printing code.
        /// </summary>
        object PrintingHelper { get; set; }
        /// <summary>
        /// Carries the settings from gSource onto this surface, so a wrapper or second surface can
        /// draw with the same quality, units and scale; which members it copies is up to each
        /// implementer.
        /// </summary>
        void CopySettingsFrom(IGraphics gSource);
        #endregion

        #region Transform
        /// <summary>
        /// Transform is set and read as a whole Matrix, while the helpers below change it one step
        /// at a time. MatrixOrder says on which side each step is multiplied in, so rotating then
        /// translating can land elsewhere than translating then rotating.
        /// </summary>
        Matrix Transform { get; set; }
        void MultiplyTransform(Matrix matrix, MatrixOrder order);
        void ResetTransform();
        void RotateTransform(float angle, MatrixOrder order);
        void ScaleTransform(float sx, float sy, MatrixOrder order);
        void TranslateTransform(float dx, float dy, MatrixOrder order);
        /// <summary>
        /// Returns nothing, so the converted coordinates are written back into pts itself; pass a
        /// copy to keep the originals.
        /// </summary>
        void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts);
        #endregion

        #region State
        /// <summary>
        /// BeginContainer and Save return tokens; EndContainer and Restore take such a token to
        /// bring the surface back to the state of that moment. The second overload also takes a
        /// destination and source rectangle in the given unit.
        /// </summary>
        GraphicsContainer BeginContainer();
        GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit);
        void EndContainer(GraphicsContainer container);
        GraphicsState Save();
        void Restore(GraphicsState gstate);
        #endregion

        #region Drawing
        void AddMetafileComment(byte[] data);
        void Clear(Color color);
        void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation);
        void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);
        void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4);
        void DrawBeziers(Pen pen, PointF[] points);
        void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode);
        void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension);
        void DrawEllipse(Pen pen, float x, float y, float width, float height);
        void DrawIcon(IIcon icon, Rectangle targetRect);
        void DrawIcon(IIcon icon, int x, int y);
        void DrawIconUnstretched(IIcon icon, Rectangle targetRect);
        /// <summary>
        /// DrawImage and EnumerateMetafile take one argument object each (DrawImageArgsF,
        /// EnumerateMetafileArgsF) instead of a set of overloads; IIntegerGraphics declares the
        /// same two with integer argument objects.
        /// </summary>
        void DrawImage(IImage image, DrawImageArgsF args);
        void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
        void DrawLines(Pen pen, PointF[] points);
        void DrawPath(Pen pen, IGraphicsPath path);
        void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);
        void DrawPolygon(Pen pen, PointF[] points);
        void DrawRectangle(Pen pen, float x, float y, float width, float height);
        /// <summary>
        /// The rectangle form lays the text out within layoutRectangle, as FillCenteredQuestionMark
        /// does with both alignments set to Center; the x, y form places the text from a point.
        /// </summary>
        void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format);
        void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format);
        void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF args);
        void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension);
        void FillEllipse(Brush brush, float x, float y, float width, float height);
        void FillPath(Brush brush, IGraphicsPath path);
        void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);
        void FillPolygon(Brush brush, PointF[] points, FillMode fillMode);
        void FillRectangle(Brush brush, float x, float y, float width, float height);
        void FillRegion(Brush brush, IRegion region);
        void Flush();
        #endregion

        #region Text measuring
        IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat);
        SizeF MeasureString(string text, Font font);
        SizeF MeasureString(string text, Font font, SizeF layoutArea);
        SizeF MeasureString(string text, Font font, int width);
        SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat);
        SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat);
        SizeF MeasureString(string text, Font font, int width, StringFormat format);
        /// <summary>
        /// Also reports, through its out parameters, how many characters of text and how many lines
        /// fit into layoutArea.
        /// </summary>
        SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled);
        #endregion

        #region Information
        Color GetNearestColor(Color color);
        /// <summary>
        /// The object behind this graphics (e.g. the GDI+ Graphics or the Skia canvas); two
        /// wrappers of the same surface give the same id.
        /// </summary>
        object GetID();
        /// <summary>
        /// The image this graphics draws into, or null.
        /// </summary>
        IImage GetBackingImage();
        /// <summary>
        /// Device kinds come back below 100 and back ends from 100 up, so a caller can tell a
        /// printer or metafile apart from, for example, a SkiaPdf surface.
        /// </summary>
        GraphicsTechnology GetTechnology();
        ResolutionInformation GetResolutionInformation();
        bool IsAlphaChannelSupported();
        #endregion
    }
}
