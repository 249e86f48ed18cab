/*
 * Records vector drawing calls while keeping all graphics state in a wrapped IGraphics. Property
 * reads and writes, transform and clip changes, containers, save and restore, and text measuring
 * are all passed straight to BaseGraphics. The line, polygon, rectangle and path calls, in both
 * stroke and fill forms, paint nothing on BaseGraphics. Instead each one reports to the factory's
 * DecoderCallback, sending the current transform first, then the clip, then the shape. Callers
 * therefore set state through this object before drawing, and every shape is reported with the
 * state in force at that moment.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal {
	internal class PbfGraphics : IGraphics, IDisposable, IHasDrawingFactory, IGraphicsToGDI {
		#region Constructors & Destructors

		/// <summary>
		/// Neither argument is checked for null. The factory's DecoderCallback is dereferenced on
		/// every draw or comment call. The wrapped graphics becomes owned by this instance, because
		/// Dispose disposes it.
		/// </summary>
		public PbfGraphics(PbfDrawingFactory drawingFactory, IGraphics graphics) {
			PbfDrawingFacotry = drawingFactory;
			BaseGraphics = graphics;
		}

		#endregion

		#region Instance Properties/Indexers

		/// <summary>
		/// The factory whose DecoderCallback receives every recorded shape, transform, clip and
		/// comment. It also supplies the base factory exposed through DrawingFactory.
		/// </summary>
		public PbfDrawingFactory PbfDrawingFacotry { get; private set; }

		/// <summary>
		/// Holds all drawing state. Drawing methods read its Transform and Clip at call time rather
		/// than caching them here.
		/// </summary>
		public IGraphics BaseGraphics { get; private set; }

		/// <summary>
		/// Suspension lives on the wrapped graphics. While it is active, every recording draw
		/// method returns before any callback is made.
		/// </summary>
		public void SuspendOutput() {
			this.BaseGraphics.SuspendOutput();
		}

		public void ResumeOutput() {
			this.BaseGraphics.ResumeOutput();
		}

		public bool IsOutputSuspended() {
			return BaseGraphics.IsOutputSuspended();
		}

		/// <summary>
		/// Both getter and setter act on the wrapped graphics. The value set here is what the next
		/// recorded shape sends to OnSetClip.
		/// </summary>
		public IRegion Clip
		{
			get => BaseGraphics.Clip;
			set => BaseGraphics.Clip = value;
		}

		public RectangleF ClipBounds => BaseGraphics.ClipBounds;

		public CompositingMode CompositingMode
		{
			get => BaseGraphics.CompositingMode;
			set => BaseGraphics.CompositingMode = value;
		}

		public CompositingQuality CompositingQuality
		{
			get => BaseGraphics.CompositingQuality;
			set => BaseGraphics.CompositingQuality = value;
		}

		/// <summary>
		/// Resolution values come from the wrapped device unchanged, so DPI-based sizing matches
		/// that device.
		/// </summary>
		public float DpiX => BaseGraphics.DpiX;

		public float DpiY => BaseGraphics.DpiY;

		public float DpiXSpecified => BaseGraphics.DpiXSpecified;

		public float DpiYSpecified => BaseGraphics.DpiYSpecified;

		public InterpolationMode InterpolationMode
		{
			get => BaseGraphics.InterpolationMode;
			set => BaseGraphics.InterpolationMode = value;
		}

		public bool IsClipEmpty => BaseGraphics.IsClipEmpty;

		public bool IsVisibleClipEmpty => BaseGraphics.IsVisibleClipEmpty;

		public float PageScale
		{
			get => BaseGraphics.PageScale;
			set => BaseGraphics.PageScale = value;
		}

		public GraphicsUnit PageUnit
		{
			get => BaseGraphics.PageUnit;
			set => BaseGraphics.PageUnit = value;
		}

		public PixelOffsetMode PixelOffsetMode
		{
			get => BaseGraphics.PixelOffsetMode;
			set => BaseGraphics.PixelOffsetMode = value;
		}

		public Point RenderingOrigin
		{
			get => BaseGraphics.RenderingOrigin;
			set => BaseGraphics.RenderingOrigin = value;
		}

		public SmoothingMode SmoothingMode
		{
			get => BaseGraphics.SmoothingMode;
			set => BaseGraphics.SmoothingMode = value;
		}

		public int TextContrast
		{
			get => BaseGraphics.TextContrast;
			set => BaseGraphics.TextContrast = value;
		}

		public TextRenderingHint TextRenderingHint
		{
			get => BaseGraphics.TextRenderingHint;
			set => BaseGraphics.TextRenderingHint = value;
		}

		/// <summary>
		/// Writes go to the wrapped graphics. The matrix in force at the next draw call is what
		/// OnSetTransform receives.
		/// </summary>
		public Matrix Transform
		{
			get => BaseGraphics.Transform;
			set => BaseGraphics.Transform = value;
		}

		public RectangleF VisibleClipBounds => BaseGraphics.VisibleClipBounds;

		public object PrintingHelper
		{
			get => BaseGraphics.PrintingHelper;
			set => BaseGraphics.PrintingHelper = value;
		}

		/// <summary>
		/// Exposes the wrapped factory, not the PbfDrawingFactory, so objects created through this
		/// property come from the underlying drawing implementation.
		/// </summary>
		public IDrawingFactory DrawingFactory => PbfDrawingFacotry.BaseDrawingFactory;

		#endregion

		#region Instance Methods

		/// <summary>
		/// Reads the bytes as UTF-16 little-endian text and passes it to OnComment. For example,
		/// bytes 48 00 69 00 00 00 decode to "Hi\0", and trimming leaves "Hi". Unlike the drawing
		/// calls, this one does not check output suspension.
		/// </summary>
		public void AddMetafileComment(byte[] data) {
			var str = System.Text.Encoding.Unicode.GetString(data);
			// Only trailing NUL characters are removed, so zero padding at the end of the buffer
			// never reaches the callback. NULs inside the text are kept.
			str = str.TrimEnd('\0');
			PbfDrawingFacotry.DecoderCallback.OnComment(str);
		}

		/// <summary>
		/// Containers and saved states live on the wrapped graphics. Any transform or clip they
		/// restore is picked up by the next recorded shape.
		/// </summary>
		public GraphicsContainer BeginContainer()
		{
			return BaseGraphics.BeginContainer();
		}

		public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit)
		{
			return BaseGraphics.BeginContainer(dstrect, srcrect, unit);
		}

		public void Clear(Color color)
		{
			BaseGraphics.Clear(color);
		}

		public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation)
		{
			throw new NotSupportedException();
		}

		public void CopySettingsFrom(IGraphics gSource)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Disposes the wrapped graphics, which this instance owns. The factory and its callback
		/// are left untouched. The null-conditional only covers a null BaseGraphics.
		/// </summary>
		public void Dispose()
		{
			this.BaseGraphics?.Dispose();
		}

		public void DrawArc(Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
		}

		public void DrawBezier(Drawing.Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
		}

		public void DrawBeziers(Drawing.Pen pen, PointF[] points)
		{

		}

		public void DrawClosedCurve(Drawing.Pen pen, PointF[] points, float tension, FillMode fillMode)
		{


		}

		public void DrawCurve(Drawing.Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)
		{

		}

		public void DrawEllipse(Drawing.Pen pen, float x, float y, float width, float height)
		{

		}

		public void DrawIcon(IIcon icon, Rectangle targetRect)
		{
		}

		public void DrawIcon(IIcon icon, int x, int y)
		{
		

		}

		public void DrawIconUnstretched(IIcon icon, Rectangle targetRect)
		{
		
		}

		public void DrawImage(IImage image, DrawImageArgsF args)
		{
	
		}

		public void DrawLine(Drawing.Pen pen, float x1, float y1, float x2, float y2)
		{
			// Becomes a two-point polyline through DrawLines, so the suspension check and state
			// reporting happen in one place. For example, (0,0)-(10,5) reaches OnPolyline as
			// [(0,0),(10,5)].
			DrawLines(pen, new PointF[] { new PointF(x1, y1), new PointF(x2, y2) });
		}

		public void DrawPie(Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{

		}

		public void DrawRectangle(Drawing.Pen pen, float x, float y, float width, float height)
		{
		
			// Builds the rectangle and routes it through the RectangleF overload, which does the
			// suspension check and reporting.
			DrawRectangle(pen, new RectangleF(x,y,width,height));
		}

		public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
		{

		}

		public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
		{

		}

		/// <summary>
		/// Every recording method follows the same order: suspension check, transform, clip, shape.
		/// Both transform and clip are resent on every call, even when unchanged. The callback
		/// therefore never relies on state carried over from an earlier shape.
		/// </summary>
		public void DrawLines(Drawing.Pen pen, PointF[] points)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			// The clip is always sent with 0 and CombineMode.Replace, so each report replaces the
			// previous clip instead of combining with it.
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0,CombineMode.Replace);
			PbfDrawingFacotry.DecoderCallback.OnPolyline(pen, points);
		}

		public void DrawPath(Drawing.Pen pen, IGraphicsPath path)
		{

			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			// A pen with a null brush marks a stroke-only shape. FillPath sends the opposite pair.
			// OnPolygon and OnRectangle use the same pen/brush convention.
			PbfDrawingFacotry.DecoderCallback.OnPath(pen, null, path);

		}

		public void DrawPolygon(Drawing.Pen pen, PointF[] points)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			// Uses OnPolygon rather than OnPolyline, the callback that DrawLines uses.
			PbfDrawingFacotry.DecoderCallback.OnPolygon(pen, null, points);
		}

		public void DrawRectangle(Drawing.Pen pen, RectangleF rect)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			PbfDrawingFacotry.DecoderCallback.OnRectangle(pen, null, rect);
		}

		public void EndContainer(GraphicsContainer container)
		{
			BaseGraphics.EndContainer(container);
		}

		public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF e)
		{
			throw new NotSupportedException();
		}

		public void ExcludeClip(IRegion region)
		{
			BaseGraphics.ExcludeClip(region);
		}

		public void ExcludeClip(Rectangle rect)
		{
			BaseGraphics.ExcludeClip(rect);
		}

		public void FillPath(Brush brush, IGraphicsPath path)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			// A null pen with a brush marks a fill-only path, the counterpart of DrawPath's
			// pen-only call.
			PbfDrawingFacotry.DecoderCallback.OnPath(null, brush, path);
		}

		public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			PbfDrawingFacotry.DecoderCallback.OnPolygon(null,brush, points);
		}

		/// <summary>
		/// Builds a new array of the same length, casting each Point to PointF. An empty input
		/// gives an empty array, and a null input throws when Length is read.
		/// </summary>
		private static PointF[] ToPointFArray(Point[] points)
		{
			var ps = new PointF[points.Length];
			for (var i = 0; i < points.Length; i++)
			{
				ps[i] = (PointF)points[i];
			}

			return ps;
		}

		public void FillRectangle(Brush brush, RectangleF rect)
		{
			if (IsOutputSuspended())
			{
				return;
			}
			PbfDrawingFacotry.DecoderCallback.OnSetTransform(BaseGraphics.Transform);
			PbfDrawingFacotry.DecoderCallback.OnSetClip(BaseGraphics.Clip, 0, CombineMode.Replace);
			// Same sequence as DrawRectangle, but the brush is sent and the pen is null.
			PbfDrawingFacotry.DecoderCallback.OnRectangle(null, brush, rect);
		}

		public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension)
		{
		}

		public void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
		}

		public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
		}

		public void FillRectangle(Brush brush, float x, float y, float width, float height)
		{
			// Packs the four floats into a RectangleF so the suspension check and reporting stay
			// in the RectangleF overload.
			FillRectangle(brush, new RectangleF(x,y,width,height));
		}

		public void FillRegion(Brush brush, IRegion region)
		{
		}

		public void Flush()
		{
			BaseGraphics.Flush();
		}

		public IImage GetBackingImage()
		{
			return BaseGraphics.GetBackingImage();
		}

		public object GetID()
		{
			return BaseGraphics.GetID();
		}

		public Color GetNearestColor(Color color)
		{
			return BaseGraphics.GetNearestColor(color);
		}

		public ResolutionInformation GetResolutionInformation()
		{
			return BaseGraphics.GetResolutionInformation();
		}

		public GraphicsTechnology GetTechnology()
		{
			return BaseGraphics.GetTechnology();
		}

		public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat)
		{
			return BaseGraphics.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
		}

		/// <summary>
		/// Changes the wrapped graphics' matrix only. The combined result reaches the callback with
		/// the next recorded shape.
		/// </summary>
		public void MultiplyTransform(Matrix matrix, MatrixOrder order)
		{
			BaseGraphics.MultiplyTransform(matrix, order);
		}

		public void ResetClip()
		{
			BaseGraphics.ResetClip();
		}

		public void ResetTransform()
		{
			BaseGraphics.ResetTransform();
		}

		public void Restore(GraphicsState gstate)
		{
			BaseGraphics.Restore(gstate);
		}

		public void RotateTransform(float angle, MatrixOrder order)
		{
			BaseGraphics.RotateTransform(angle, order);
		}

		public GraphicsState Save()
		{
			return BaseGraphics.Save();
		}

		public void ScaleTransform(float sx, float sy, MatrixOrder order)
		{
			BaseGraphics.ScaleTransform(sx, sy, order);
		}

		/// <summary>
		/// Each SetClip overload changes only the wrapped graphics' clip. The result is reported,
		/// always in Replace mode, when the next shape is recorded.
		/// </summary>
		public void SetClip(IGraphics g)
		{
			BaseGraphics.SetClip(g);
		}

		public void SetClip(IGraphicsPath path)
		{
			BaseGraphics.SetClip(path);
		}

		public void SetClip(IGraphics g, CombineMode combineMode)
		{
			BaseGraphics.SetClip(g, combineMode);
		}

		public void SetClip(IRegion region, CombineMode combineMode)
		{
			BaseGraphics.SetClip(region, combineMode);
		}

		public void SetClip(IGraphicsPath path, CombineMode combineMode)
		{
			BaseGraphics.SetClip(path, combineMode);
		}

		public void SetClip(RectangleF rect, CombineMode combineMode)
		{
			BaseGraphics.SetClip(rect, combineMode);
		}

		public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts)
		{
			BaseGraphics.TransformPoints(destSpace, srcSpace, pts);
		}

		public void TranslateClip(float dx, float dy)
		{
			BaseGraphics.TranslateClip(dx, dy);
		}

		public void TranslateTransform(float dx, float dy, MatrixOrder order)
		{
			BaseGraphics.TranslateTransform(dx, dy, order);
		}

		/// <summary>
		/// Explicit implementation, reachable only through IGraphicsToGDI. It returns the wrapped
		/// graphics' GDI object, so drawing on that object bypasses the callback entirely.
		/// </summary>
		System.Drawing.Graphics Drawing.Winforms.IGraphicsToGDI.ToGDI()
		{
			return BaseGraphics.ToGDI();
		}

		#endregion

		public bool IsAlphaChannelSupported() {
			return BaseGraphics.IsAlphaChannelSupported();
		}

		public void IntersectClip(RectangleF rect) {
			BaseGraphics.IntersectClip(rect);
		}

		public void IntersectClip(IRegion region) {
			BaseGraphics.IntersectClip(region);
		}

		public bool IsVisible(float x, float y) {
			return BaseGraphics.IsVisible(x, y);
		}

		public bool IsVisible(float x, float y, float width, float height) {
			return BaseGraphics.IsVisible(x, y, width, height);
		}

		public bool IsVisibleSafe(RectangleF rt) {
			return BaseGraphics.IsVisibleSafe(rt);
		}

		/// <summary>
		/// Text is measured by the wrapped device, so sizes reflect its fonts and resolution.
		/// </summary>
		public SizeF MeasureString(string text, Font font) {
			return BaseGraphics.MeasureString(text, font);
		}

		public SizeF MeasureString(string text, Font font, int width) {
			return BaseGraphics.MeasureString(text, font, width);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea) {
			return BaseGraphics.MeasureString(text, font, layoutArea);
		}

		public SizeF MeasureString(string text, Font font, int width, StringFormat format) {
			return BaseGraphics.MeasureString(text, font, width, format);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) {
			return BaseGraphics.MeasureString(text, font, layoutArea, stringFormat);
		}

		public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) {
			return BaseGraphics.MeasureString(text, font, origin, stringFormat);
		}

		public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled) {
			return BaseGraphics.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
		}
	}
}
