/*
 * Wraps a System.Drawing.Graphics behind the library's graphics interfaces. Each call converts the
 * library's pens, brushes, fonts, points and enums to their System.Drawing counterparts through
 * Extensions.ToGDI and forwards them to the wrapped Graphics; drawing calls are skipped while
 * output is suspended. Lines and outlines go through Stroke, which takes its pen from GdiPen.
 * Texts go through DrawText, and measurements through TextFont, so that under libgdiplus
 * (s_libgdiplus) sizes come out as GDI+ gives them. Clip reads, visibility tests and clip
 * combinations go through helpers that work in page units, removing the world transform and
 * putting it back. Static Create... methods build the native objects for cached library objects,
 * and the static constructor disposes those natives when a cached object is invalidated.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Printing;
using BriveVik.Drawing.Text;

namespace BriveVik.Drawing.Winforms {
/// <summary>
/// A wrapper made by FromHdc, FromImage or FromHwnd owns its Graphics and disposes it in Dispose.
/// One made with the constructor leaves the Graphics to the caller. dpiFont and printPen are
/// per-instance natives that TextFont and GdiPen hand out and Dispose releases.
/// </summary>
public class WFGraphics : IIntegerGraphics, IGdiDeviceContextProvider, IRopGraphics, IPrinterDriverNameSupport, IGdiPlusHandle {
  
/// <summary>
/// The wrapped graphics. Dispose sets it to null, after which every member that reads
/// GdiplusGraphics throws ObjectDisposedException.
/// </summary>
System.Drawing.Graphics _gra;

  
/// <summary>
/// Set only by the From... factories, where this wrapper created the Graphics itself.
/// </summary>
bool autodispose;

  
/// <summary>
/// Nesting depth of SuspendOutput calls; drawing methods return without drawing while it is above
/// zero.
/// </summary>
int outputSuspended;

  
/// <summary>
/// Hooks InvalidateCache to CachedObject.Invalidate, so that the native object kept in a cached
/// object's Intern is released when that object is invalidated.
/// </summary>
static WFGraphics() {
    CachedObject.Invalidate += InvalidateCache;
    CachedObject.Invalidate += InvalidateCache;
    CachedObject.Invalidate += InvalidateCache;
    CachedObject.Invalidate += InvalidateCache;
    CachedObject.Invalidate += InvalidateCache;
  }
  /// <summary>
  /// Disposes the native held in Intern and clears it, so the next use builds a fresh one. An
  /// object whose Intern is already null is left alone. Intern must implement IDisposable, or the
  /// cast throws.
  /// </summary>
  private static void InvalidateCache(CachedObject obj) {
    if (obj== null)
      throw new ArgumentNullException (nameof(obj));
    if (obj.Intern!= null) {
      ((IDisposable) obj.Intern).Dispose ();
      obj.Intern= null;
    }
  }

  /// <summary>
  /// Does not take ownership: autodispose stays false, so Dispose leaves the passed Graphics open.
  /// </summary>
  public WFGraphics(System.Drawing.Graphics gra) {
    if (gra == null)
      throw new ArgumentNullException("gra");
    _gra= gra;
  }

  /// <summary>
  /// Two wrappers are equal when they wrap the same Graphics, matching GetHashCode. Both read
  /// GdiplusGraphics, so they throw ObjectDisposedException once this wrapper is disposed.
  /// </summary>
  public override bool Equals(object obj) {
    return (obj is WFGraphics && ((WFGraphics) obj).GdiplusGraphics.Equals(GdiplusGraphics));
  }
  public override int GetHashCode() {
    return GdiplusGraphics.GetHashCode ();
  }

  /// <summary>
  /// The factories set autodispose, so disposing the returned wrapper also disposes the Graphics
  /// created here.
  /// </summary>
  public static WFGraphics FromHdc(IntPtr hdc) {
    System.Drawing.Graphics gra= System.Drawing.Graphics.FromHdc(hdc);
    return new WFGraphics(gra) { autodispose= true };
  }
  /// <summary>
  /// Only a WFImage can be drawn on: any other IImage, or null, throws ArgumentException before a
  /// Graphics is created.
  /// </summary>
  public static WFGraphics FromImage(IImage im) {
    WFImage n= im as WFImage;
    if (n == null)
      throw new ArgumentException("im");

    System.Drawing.Graphics gra= System.Drawing.Graphics.FromImage(n.img);
    return new WFGraphics(gra) { autodispose= true };
  }
  public static WFGraphics FromHwnd(IntPtr hwnd) {
    System.Drawing.Graphics gra= System.Drawing.Graphics.FromHwnd(hwnd);
    return new WFGraphics(gra) { autodispose= true };
  }

  /// <summary>
  /// The identity is the wrapped Graphics itself, the same object Equals compares.
  /// </summary>
  public object GetID() {
    return GdiplusGraphics;
  }

  public System.Drawing.Graphics GdiplusGraphics { get {
      if (_gra == null)
        throw new ObjectDisposedException("WFGraphics");
      return _gra;
    }
  }
  public IDrawingFactory DrawingFactory { get { return WinformsFactory.Default; } }

  /// <summary>
  /// A true result tells the caller to rethrow. Anything other than an ExternalException is always
  /// rethrown. For an ExternalException the decision goes to ErrorHandling.HandleGraphicsError,
  /// with this wrapper's description and the caller's detail joined by ", ".
  /// </summary>
  bool HandleError(Exception ex, string additionalInformation) {
    if (! (ex is System.Runtime.InteropServices.ExternalException))
      return true;

    // ToString reads Transform and so goes to the Graphics again. When it is empty, the caller's
    // detail is dropped and an empty string is passed on.
    string t= ToString() ?? "";
    if (!string.IsNullOrEmpty(t))
      t = ToString() + ", " + additionalInformation;
    return ErrorHandling.HandleGraphicsError (this, ex, t);
  }
  
/// <summary>
/// Gives, for example, "[WFGraphics: Transform=...]" with the current world transform. This is what
/// error reports carry through HandleError.
/// </summary>
public override string ToString() {
    return string.Format("[{0}: Transform={1}]", GetType().Name, Transform);
  }

  #region ISuspendOutput Member
  
/// <summary>
/// Calls nest: after two SuspendOutput calls, two ResumeOutput calls are needed before drawing
/// resumes. Clip, transform and state calls are not affected by suspension.
/// </summary>
public void SuspendOutput() {
    ++outputSuspended;
  }
  
public void ResumeOutput() {
    --outputSuspended;
  }
  
public bool IsOutputSuspended() {
    return (outputSuspended> 0);
  }
  #endregion
  
/// <summary>
/// Each read wraps a fresh region taken from the Graphics, so changing the returned region does not
/// change the clip until it is assigned back.
/// </summary>
public IRegion Clip { get { return new WFRegion(GdiplusGraphics.Clip); }
    set { GdiplusGraphics.Clip= Extensions.ToGDI(value); }
  }

  
/// <summary>
/// The clip's bounds in world units, read in page units and taken back through the inverse
/// transform by WorldClipBounds.
/// </summary>
public RectangleF ClipBounds { get { return Extensions.FromGDI(WorldClipBounds(false)); } }

  /// <summary>
  /// libgdiplus (Mono) keeps the clip in world units wrongly under a mirroring transform (a map
  /// with north up): the clip bounds come back shifted or with a negative height, and IsVisible
  /// answers false for what is drawn, so geographic areas and layers were skipped. GDI+ holds
  /// the clip in page units: it is read there (without the world transform) and taken back
  /// through the inverse transform, which gives what GDI+ returns.
  /// </summary>
  private System.Drawing.RectangleF WorldClipBounds(bool visible)
  {
    // visible chooses VisibleClipBounds (the clip bounded by the device) over ClipBounds.
    var g = GdiplusGraphics;
    // Even a VisibleClipBounds caller gets ClipBounds here, because such a graphics reports an
    // empty visible clip.
    if (HasNoDeviceBounds)
      visible = false;
    // The matrix is a copy of the world transform, disposed when the block ends.
    using (var m = g.Transform)
    {
      // Without a world transform, page and world units coincide and the Graphics answers
      // directly.
      if (m.IsIdentity)
        return visible ? g.VisibleClipBounds : g.ClipBounds;
      System.Drawing.RectangleF r;
      // The transform is removed only for the read; the finally block puts it back even if the
      // read throws.
      g.ResetTransform();
      try
      {
        r = visible ? g.VisibleClipBounds : g.ClipBounds;
      }
      finally
      {
        g.Transform = m;
      }
      // Inverted only after the transform has been restored, because Invert changes m in place and
      // the restore needs the forward matrix.
      m.Invert();
      // All four corners are mapped: under a mirroring transform a corner that is on top in page
      // units comes out at the bottom in world units.
      var p = new[] { new System.Drawing.PointF(r.Left, r.Top), new System.Drawing.PointF(r.Right, r.Top), new System.Drawing.PointF(r.Left, r.Bottom), new System.Drawing.PointF(r.Right, r.Bottom) };
      m.TransformPoints(p);
      // For a transform x'=2x, y'=-2y+200 and a page clip from (0,0) to (100,200), the corners map
      // to (0,100), (50,100), (0,0) and (50,0), so the result is LTRB (0,0,50,100).
      float x0 = Math.Min(Math.Min(p[0].X, p[1].X), Math.Min(p[2].X, p[3].X));
      float y0 = Math.Min(Math.Min(p[0].Y, p[1].Y), Math.Min(p[2].Y, p[3].Y));
      float x1 = Math.Max(Math.Max(p[0].X, p[1].X), Math.Max(p[2].X, p[3].X));
      float y1 = Math.Max(Math.Max(p[0].Y, p[1].Y), Math.Max(p[2].Y, p[3].Y));
      return System.Drawing.RectangleF.FromLTRB(x0, y0, x1, y1);
    }
  }

  /// <summary>Visibility under a world transform is tested against the clip bounds read as above.</summary>
  private bool IsVisibleInWorld(float x, float y, float width, float height)
  {
    // Tests against the visible clip bounds in world units, so a shape the clip leaves out is
    // reported as not visible.
    System.Drawing.RectangleF c = WorldClipBounds(true);
    // A size of zero on both axes means a point test. RectangleF.Contains includes the left and
    // top edges and excludes the right and bottom edges.
    if (width == 0 && height == 0)
      return c.Contains(x, y);
    return c.IntersectsWith(new System.Drawing.RectangleF(x, y, width, height));
  }

  /// <summary>
  /// True under any world transform other than identity; IsVisible then goes through
  /// IsVisibleInWorld instead of the Graphics.
  /// </summary>
  private bool HasWorldTransform
  {
    get
    {
      using (var m = GdiplusGraphics.Transform)
        return !m.IsIdentity;
    }
  }

  /// <summary>
  /// Computed on first use and kept for the life of this wrapper.
  /// </summary>
  bool? noDeviceBounds;

  /// <summary>
  /// libgdiplus (Mono) gives its print graphics (PostScript to a file or a CUPS queue) no device
  /// bounds: the visible clip is empty even without a clip and IsVisible answers false everywhere,
  /// so nothing on a printed page was drawn. GDI+ bounds the visible clip by the printable area;
  /// the print path clips to the page (and the printable area), so there the clip bounds are
  /// taken for the visible clip bounds.
  /// </summary>
  private bool HasNoDeviceBounds
  {
    get
    {
      if (noDeviceBounds == null)
      {
        var g = GdiplusGraphics;
        // The clip is saved, reset for the test and restored, so the caller's clip and transform
        // are unchanged afterwards. An empty visible clip with no clip set means the device gives
        // no bounds.
        var state = g.Save();
        g.ResetClip();
        noDeviceBounds = g.IsVisibleClipEmpty;
        g.Restore(state);
      }
      return noDeviceBounds.Value;
    }
  }

  
/// <summary>
/// These property pairs cast between the library's enums and System.Drawing's by numeric value, in
/// both directions.
/// </summary>
public CompositingMode CompositingMode { get { return (CompositingMode) GdiplusGraphics.CompositingMode; }
    set { GdiplusGraphics.CompositingMode= (System.Drawing.Drawing2D.CompositingMode) value; }
  }

  
public CompositingQuality CompositingQuality { get { return (CompositingQuality) GdiplusGraphics.CompositingQuality; }
    set { GdiplusGraphics.CompositingQuality= (System.Drawing.Drawing2D.CompositingQuality) value; }
  }

  
public float DpiX { get { return GdiplusGraphics.DpiX; } }

  
public float DpiY { get { return GdiplusGraphics.DpiY; } }

  
public InterpolationMode InterpolationMode { get { return (InterpolationMode) GdiplusGraphics.InterpolationMode; }
    set { GdiplusGraphics.InterpolationMode= (System.Drawing.Drawing2D.InterpolationMode) value; }
  }

  
public bool IsClipEmpty { get { return GdiplusGraphics.IsClipEmpty; } }

  
public bool IsVisibleClipEmpty { get { return GdiplusGraphics.IsVisibleClipEmpty; } }

  
public float PageScale { get { return GdiplusGraphics.PageScale; }
    set { GdiplusGraphics.PageScale= value; }
  }

  
public GraphicsUnit PageUnit { get { return (GraphicsUnit) GdiplusGraphics.PageUnit; }
    set { GdiplusGraphics.PageUnit= (System.Drawing.GraphicsUnit) value; }
  }

  
/// <summary>
/// Created once, on the first call to GetInstalledFontFamilies; it clears the cache when the
/// installed fonts change.
/// </summary>
internal static InstalledFontsListener _InstalledFontsListener;
  
/// <summary>
/// The cache shared by all instances. Null means it has to be built again.
/// </summary>
internal static FontFamily[] installedFonts;
  
/// <summary>
/// Builds the array once from InstalledFontCollection and returns the same array on later calls,
/// until _InstalledFontsChanged clears it. Callers share that array.
/// </summary>
internal static FontFamily[] GetInstalledFontFamilies() {
    if (installedFonts== null) {
      if (_InstalledFontsListener == null)
        _InstalledFontsListener= new InstalledFontsListener(_InstalledFontsChanged);
      System.Drawing.Text.InstalledFontCollection col= new System.Drawing.Text.InstalledFontCollection();
      installedFonts= new FontFamily[col.Families.Length];
      for (int i= 0; i< col.Families.Length; i++)
        installedFonts[i]= Extensions.FromGDI(col.Families[i]);
    }
    return installedFonts;
  }
  
/// <summary>
/// Clearing is enough: the next GetInstalledFontFamilies rebuilds the list from the installed
/// fonts.
/// </summary>
static void _InstalledFontsChanged() {
    installedFonts= null;
  }

  
public PixelOffsetMode PixelOffsetMode { get { return (PixelOffsetMode) GdiplusGraphics.PixelOffsetMode; }
    set { GdiplusGraphics.PixelOffsetMode= (System.Drawing.Drawing2D.PixelOffsetMode) value; }
  }

  
public Point RenderingOrigin {
    get { return Extensions.FromGDI(GdiplusGraphics.RenderingOrigin); }
    set { GdiplusGraphics.RenderingOrigin= Extensions.ToGDI(value); }
  }

  
public SmoothingMode SmoothingMode { get { return (SmoothingMode) GdiplusGraphics.SmoothingMode; }
    set { GdiplusGraphics.SmoothingMode= (System.Drawing.Drawing2D.SmoothingMode) value; }
  }

  
public int TextContrast { get { return GdiplusGraphics.TextContrast; }
    set { GdiplusGraphics.TextContrast= value; }
  }

  
public TextRenderingHint TextRenderingHint { get { return (TextRenderingHint) GdiplusGraphics.TextRenderingHint; }
    set { GdiplusGraphics.TextRenderingHint= (System.Drawing.Text.TextRenderingHint) value; }
  }

  
/// <summary>
/// Returns a library copy of the world transform, so changing the returned matrix does not move
/// anything until it is assigned back.
/// </summary>
public Matrix Transform {
    get {
      using (System.Drawing.Drawing2D.Matrix mat= GdiplusGraphics.Transform)
        return Extensions.FromGDI(mat);
    } set {
      // The System.Drawing matrix built from the value is disposed once it has been assigned.
      using (System.Drawing.Drawing2D.Matrix mat= Extensions.ToGDI(value))
        GdiplusGraphics.Transform= mat;
    }
  }

  
/// <summary>
/// The clip bounded by the device, in world units, read through WorldClipBounds. Under
/// HasNoDeviceBounds it is the plain clip bounds.
/// </summary>
public RectangleF VisibleClipBounds { get { return Extensions.FromGDI(WorldClipBounds(true)); } }

  #region IGraphics Member
  
public object PrintingHelper { get; set; }

  #region CopySettingsFrom
  
/// <summary>
/// Copies state from the source graphics through the shared CommonSupport helper.
/// </summary>
public void CopySettingsFrom(IGraphics gSource) {
    Drawing.CommonSupport.GraphicsState.CopyState(this, gSource);
  }
  #endregion

  
/// <summary>
/// Goes to the Graphics even while output is suspended.
/// </summary>
public void AddMetafileComment(byte[] data) {
    if (data == null)
      throw new ArgumentNullException("data");
    GdiplusGraphics.AddMetafileComment(data);
  }
  #region BeginContainer
  
/// <summary>
/// The overloads wrap the container that GDI+ returns, so it can be passed back to EndContainer.
/// </summary>
public GraphicsContainer BeginContainer() {
    return Extensions.FromGDI(GdiplusGraphics.BeginContainer());
  }
  
public GraphicsContainer BeginContainer(Rectangle dstrect, Rectangle srcrect, GraphicsUnit unit) {
    return Extensions.FromGDI(GdiplusGraphics.BeginContainer(Extensions.ToGDI(dstrect), Extensions.ToGDI(srcrect), (System.Drawing.GraphicsUnit) unit));
  }
  
public GraphicsContainer BeginContainer(RectangleF dstrect, RectangleF srcrect, GraphicsUnit unit) {
    return Extensions.FromGDI(GdiplusGraphics.BeginContainer(Extensions.ToGDI(dstrect), Extensions.ToGDI(srcrect), (System.Drawing.GraphicsUnit) unit));
  }
  #endregion
  
/// <summary>
/// Skipped while output is suspended, like every drawing call below.
/// </summary>
public void Clear(Color color) {
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.Clear(Extensions.ToGDI(color));
  }
  #region CopyFromScreen
  
/// <summary>
/// The copy-pixel operation is cast by value to System.Drawing's enum.
/// </summary>
public void CopyFromScreen(Point upperLeftSource, Point upperLeftDestination, Size blockRegionSize, CopyPixelOperation copyPixelOperation) {
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.CopyFromScreen(Extensions.ToGDI(upperLeftSource), Extensions.ToGDI(upperLeftDestination), Extensions.ToGDI(blockRegionSize), (System.Drawing.CopyPixelOperation) copyPixelOperation);
  }

  public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize) {
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, Extensions.ToGDI(blockRegionSize));
  }
  
public void CopyFromScreen(int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize, CopyPixelOperation copyPixelOperation) {
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, Extensions.ToGDI(blockRegionSize), (System.Drawing.CopyPixelOperation) copyPixelOperation);
  }
  #endregion

  #region DrawArc
  
/// <summary>
/// Each stroking method follows the same steps: the pen is required, a suspended output returns
/// without drawing, and Stroke receives the native call plus the same shape as a path figure.
/// </summary>
public void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // draw gets the native pen chosen by GdiPen. figure adds the same arc to a path, which Stroke
    // fills segment by segment when the line is too thin to print.
    Stroke(pen, gdi => GdiplusGraphics.DrawArc(gdi, x, y, width, height, startAngle, sweepAngle), figure => figure.AddArc(x, y, width, height, startAngle, sweepAngle));
  }

  public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawArc(gdi, x, y, width, height, startAngle, sweepAngle), figure => figure.AddArc(x, y, width, height, startAngle, sweepAngle));
  }
  #endregion

  #region DrawBezier
  
public void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // The four points are converted separately for the native call and for the path figure; both
    // describe the same curve.
    Stroke(pen, gdi => GdiplusGraphics.DrawBezier(gdi, Extensions.ToGDI(pt1), Extensions.ToGDI(pt2), Extensions.ToGDI(pt3), Extensions.ToGDI(pt4)), figure => figure.AddBezier(Extensions.ToGDI(pt1), Extensions.ToGDI(pt2), Extensions.ToGDI(pt3), Extensions.ToGDI(pt4)));
  }

  public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawBezier(gdi, x1, y1, x2, y2, x3, y3, x4, y4), figure => figure.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4));
  }

  public void DrawBeziers(Pen pen, Point[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // The point count is checked by GDI+ in both the native call and AddBeziers, not here.
    Stroke(pen, gdi => GdiplusGraphics.DrawBeziers(gdi, Extensions.ToGDI(points)), figure => figure.AddBeziers(Extensions.ToGDI(points)));
  }

  public void DrawBeziers(Pen pen, PointF[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawBeziers(gdi, Extensions.ToGDI(points)), figure => figure.AddBeziers(Extensions.ToGDI(points)));
  }
  #endregion

  #region DrawClosedCurve
  
/// <summary>
/// The fill mode reaches only the native call; the outline figure does not depend on it.
/// </summary>
public void DrawClosedCurve(Pen pen, Point[] points, float tension, FillMode fillMode) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // The tension is passed to both, so a filled fallback follows the same curve as the native
    // stroke.
    Stroke(pen, gdi => GdiplusGraphics.DrawClosedCurve(gdi, Extensions.ToGDI(points), tension, (System.Drawing.Drawing2D.FillMode) fillMode), figure => figure.AddClosedCurve(Extensions.ToGDI(points), tension));
  }

  public void DrawClosedCurve(Pen pen, PointF[] points, float tension, FillMode fillMode) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawClosedCurve(gdi, Extensions.ToGDI(points), tension, (System.Drawing.Drawing2D.FillMode) fillMode), figure => figure.AddClosedCurve(Extensions.ToGDI(points), tension));
  }
  #endregion

  #region DrawCurve
  
/// <summary>
/// The Point[] overload does not check the segment count against the array; GDI+ checks it.
/// </summary>
public void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawCurve(gdi, Extensions.ToGDI(points), offset, numberOfSegments, tension), figure => figure.AddCurve(Extensions.ToGDI(points), offset, numberOfSegments, tension));
  }

  public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    // Needs offset + numberOfSegments + 1 points: with 5 points and offset 1, 3 segments use
    // points 1 to 4; 4 segments would need 6 points and throw here.
    if (offset + numberOfSegments + 1> points.Length)
      throw new ArgumentOutOfRangeException("numberOfSegments");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawCurve(gdi, Extensions.ToGDI(points), offset, numberOfSegments, tension), figure => figure.AddCurve(Extensions.ToGDI(points), offset, numberOfSegments, tension));
  }
  #endregion

  #region DrawEllipse
  
public void DrawEllipse(Pen pen, float x, float y, float width, float height) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // The ellipse's bounding rectangle is the same for the native stroke and the figure.
    Stroke(pen, gdi => GdiplusGraphics.DrawEllipse(gdi, x, y, width, height), figure => figure.AddEllipse(x, y, width, height));
  }

  public void DrawEllipse(Pen pen, int x, int y, int width, int height) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawEllipse(gdi, x, y, width, height), figure => figure.AddEllipse(x, y, width, height));
  }
  #endregion

  #region DrawIcon
  
/// <summary>
/// The icon is converted by Extensions.ToGDI; a null icon throws before conversion.
/// </summary>
public void DrawIcon(IIcon icon, Rectangle targetRect) {
    if (icon == null)
      throw new ArgumentNullException("icon");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.DrawIcon(Extensions.ToGDI(icon), Extensions.ToGDI(targetRect));
  }

  public void DrawIcon(IIcon icon, int x, int y) {
    if (icon == null)
      throw new ArgumentNullException("icon");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.DrawIcon(Extensions.ToGDI(icon), x, y);
  }
  
/// <summary>
/// Draws the icon at its own size inside targetRect, cropped to it, without scaling.
/// </summary>
public void DrawIconUnstretched(IIcon icon, Rectangle targetRect) {
    if (icon == null)
      throw new ArgumentNullException("icon");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.DrawIconUnstretched(Extensions.ToGDI(icon), Extensions.ToGDI(targetRect));
  }
  #endregion

  #region DrawImage
  /// <summary>
  /// Draws with an abort callback: GDI+ calls the delegate during drawing, and the library callback
  /// answers whether to stop.
  /// </summary>
  void InternalDrawImageWithCallback(System.Drawing.Image gdiImage, DrawImageArgsF args) {
    if (args.Callback == null)
      throw new ArgumentException("args.Callback == null");

    System.Drawing.Graphics.DrawImageAbort callback= null;
    // The library callback is wrapped in GDI+'s DrawImageAbort delegate, and args.CallbackData
    // goes along unchanged.
    callback= delegate(IntPtr pData) { return args.Callback (pData); };
    GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit, Extensions.ToGDI(args.ImageAttributes, true), callback, args.CallbackData);
  }
  #region TryGetAsRectangle
  /// <summary>
  /// The three destination points are upper-left, upper-right and lower-left. They form an
  /// axis-aligned rectangle when the first two share Y and the first and third share X. Any other
  /// count throws.
  /// </summary>
  static RectangleF TryGetAsRectangle(PointF[] destinationPoints) {
    if (destinationPoints == null || destinationPoints.Length != 3)
      throw new ArgumentException("destinationPoints");
    // (10,20), (110,20), (10,70) gives the rectangle at (10,20) with size 100 by 50; a rotated or
    // sheared parallelogram gives RectangleF.Empty.
    if (destinationPoints[0].Y == destinationPoints[1].Y && destinationPoints[0].X == destinationPoints[2].X)
      return new RectangleF(destinationPoints[0], new SizeF(destinationPoints[1].X - destinationPoints[0].X, destinationPoints[2].Y - destinationPoints[0].Y));
    return RectangleF.Empty;
  }
  #endregion

  
/// <summary>
/// Draws through one of three native paths: with the abort callback, by a plain rectangle or
/// parallelogram, or with a source rectangle, unit and optional attributes. An image that has no
/// native form is first copied into a bitmap through a temporary file.
/// </summary>
public void DrawImage(IImage image, DrawImageArgsF args) {
    if (image == null)
      throw new ArgumentNullException("image");
    if (args == null)
      throw new ArgumentNullException("args");
    if (IsOutputSuspended())
      return;

    // A null result means the image has no System.Drawing form of its own.
    System.Drawing.Image gdiImage= Extensions.ToGDI(image);
    // Only the bitmap created here belongs to this call and is disposed in the finally block; a
    // converted native image is left alone.
    bool disposeGdiImage= gdiImage == null;
    if (gdiImage == null) {
      // The image is saved to the temporary file in its own format and read back as a bitmap.
      string tempFile= System.IO.Path.GetTempFileName();
      try {
        image.Save(tempFile);
        // The loaded bitmap is copied into a new Bitmap and then disposed, so the copy no longer
        // depends on the file and the file can be deleted.
        using (System.Drawing.Bitmap bmp= WFBitmap.FromFile(tempFile).Bitmap)
          gdiImage= new System.Drawing.Bitmap(bmp);
      } finally {
        try {
          System.IO.File.Delete(tempFile);
        } catch (System.IO.IOException) {
          // Wenn es nicht gelingt, Datei zu löschen, kann man nichts tun.
        }
      }
    }
    // Errors from any branch go to HandleError, which decides whether they are rethrown.
    try {
      // The callback form takes precedence over the shortcuts below.
      if (args.Callback!= null) {
        InternalDrawImageWithCallback(gdiImage, args);
      } else if (args.SourceRect.Width== image.Width && args.SourceRect.Height== image.Height && args.SourceUnit == GraphicsUnit.Pixel && args.ImageAttributes== null) {
        // Reached only when the whole image is drawn in pixels without attributes. In that case
        // the overloads without a source rectangle draw the same thing.
        RectangleF rect= TryGetAsRectangle(args.DestinationPoints);
        // A parallelogram, or any points TryGetAsRectangle does not accept as a rectangle, goes to
        // the three-point overload.
        if (rect.IsEmpty)
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints));
        else
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(rect));
      } else {
        // The attributes are converted by Extensions.ToGDI; without attributes the overload
        // without them is used.
        if (args.ImageAttributes != null)
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit, Extensions.ToGDI(args.ImageAttributes, true));
        else
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit);
      }
    } catch (Exception ex) {
      // Identifies the image in the error report.
      if (HandleError(ex, image.ToString() ?? ""))
        throw;
    } finally {
      // Runs after success and after failure alike, so the copy made from the temporary file is
      // always released.
      if (disposeGdiImage && gdiImage != null)
        gdiImage.Dispose();
    }
  }

  /// <summary>
  /// The same as the DrawImageArgsF overload, for integer destination points and source rectangle.
  /// </summary>
  void InternalDrawImageWithCallback(System.Drawing.Image gdiImage, DrawImageArgs args) {
    if (args.Callback == null)
      throw new ArgumentException("args.Callback == null");

    System.Drawing.Graphics.DrawImageAbort callback= null;
    callback= delegate(IntPtr pData) { return args.Callback (pData); };
    GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit, Extensions.ToGDI(args.ImageAttributes, true), callback, args.CallbackData);
  }
  #region TryGetAsRectangle
  /// <summary>
  /// Integer counterpart of TryGetAsRectangle: it needs exactly three points and returns
  /// Rectangle.Empty for anything but an axis-aligned rectangle.
  /// </summary>
  static Rectangle TryGetAsRectangle(Point[] destinationPoints) {
    if (destinationPoints == null || destinationPoints.Length != 3)
      throw new ArgumentException("destinationPoints");
    if (destinationPoints[0].Y == destinationPoints[1].Y && destinationPoints[0].X == destinationPoints[2].X)
      return new Rectangle(destinationPoints[0], new Size(destinationPoints[1].X - destinationPoints[0].X, destinationPoints[2].Y - destinationPoints[0].Y));
    return Rectangle.Empty;
  }
  #endregion

  
/// <summary>
/// Unlike the float overload, it requires exactly three destination points before anything is
/// drawn, and an image without a native form throws ArgumentException instead of going through a
/// temporary file.
/// </summary>
public void DrawImage(IImage image, DrawImageArgs args) {
    if (image == null)
      throw new ArgumentNullException("image");
    if (args == null)
      throw new ArgumentNullException("args");
    if (args.DestinationPoints== null || args.DestinationPoints.Length != 3)
      throw new ArgumentException("args");
    if (IsOutputSuspended())
      return;

    System.Drawing.Image gdiImage= Extensions.ToGDI(image);
    // No temporary copy is made here, so nothing is disposed after drawing.
    if (gdiImage == null)
      throw new ArgumentException("image");

    try {
      if (args.Callback!= null) {
        InternalDrawImageWithCallback(gdiImage, args);
      } else if (args.SourceRect.Width== image.Width && args.SourceRect.Height== image.Height && args.SourceUnit == GraphicsUnit.Pixel && args.ImageAttributes== null) {
        Rectangle rect= TryGetAsRectangle(args.DestinationPoints);
        if (rect.IsEmpty)
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints));
        else
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(rect));
      } else {
        if (args.ImageAttributes != null)
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit, Extensions.ToGDI(args.ImageAttributes, true));
        else
          GdiplusGraphics.DrawImage(gdiImage, Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect), (System.Drawing.GraphicsUnit) args.SourceUnit);
      }
    } catch (Exception ex) {
      if (HandleError(ex, image.ToString() ?? ""))
        throw;
    }
  }
  #endregion

  #region DrawLine
  
/// <summary>
/// Errors from the stroke go to HandleError with the pen's description.
/// </summary>
public void DrawLine(Pen pen, float x1, float y1, float x2, float y2) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    try {
      Stroke(pen, gdi => GdiplusGraphics.DrawLine(gdi, x1, y1, x2, y2), figure => figure.AddLine(x1, y1, x2, y2));
    } catch (Exception ex) {
      if (HandleError(ex, pen.ToString() ?? ""))
        throw;
    }
  }

  /// <summary>
  /// The integer overload passes errors straight to the caller.
  /// </summary>
  public void DrawLine(Pen pen, int x1, int y1, int x2, int y2) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawLine(gdi, x1, y1, x2, y2), figure => figure.AddLine(x1, y1, x2, y2));
  }
  #endregion

  #region DrawLines
  
/// <summary>
/// The points go unchanged to both the native polyline and the figure; at least two points are
/// needed, as GDI+ checks.
/// </summary>
public void DrawLines(Pen pen, PointF[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawLines(gdi, Extensions.ToGDI(points)), figure => figure.AddLines(Extensions.ToGDI(points)));
  }

  public void DrawLines(Pen pen, Point[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawLines(gdi, Extensions.ToGDI(points)), figure => figure.AddLines(Extensions.ToGDI(points)));
  }
  #endregion

  #region DrawPath
  /// <summary>
  /// On a metafile graphics, the inset helper is also told to apply the metafile transform.
  /// </summary>
  Drawing.CommonSupport.InsetPenHelper.DrawPathOptions GetInlinePenHelperDrawPathOptions() {
    Drawing.CommonSupport.InsetPenHelper.DrawPathOptions options= Drawing.CommonSupport.InsetPenHelper.DrawPathOptions.Default;
    if (this.IsMetafileGraphics())
      options |= Drawing.CommonSupport.InsetPenHelper.DrawPathOptions.TransformMetafileTransform;
    return options;
  }
  
/// <summary>
/// An inset pen goes through InsetPenHelper, which calls back with the pen and path to stroke. Any
/// other pen strokes the path directly. Both paths use Stroke.
/// </summary>
public void DrawPath(Pen pen, IGraphicsPath path) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (path == null)
      throw new ArgumentNullException("path");
    if (IsOutputSuspended())
      return;
    try {
      // Alignment is read from the library pen, before any native pen exists.
      if (pen.Alignment == PenAlignment.Inset) {
        Drawing.CommonSupport.InsetPenHelper.DrawPath(this, pen, path, GetInlinePenHelperDrawPathOptions(), delegate(IGraphics _gra, Pen _pen, IGraphicsPath _gp) {
          // The callback uses the pen and path the helper passes in (_pen, _gp), not the original
          // arguments. The figure adds the path without joining it to a previous figure.
          Stroke(_pen, gdi => GdiplusGraphics.DrawPath(gdi, Extensions.ToGDI(_gp)), figure => figure.AddPath(Extensions.ToGDI(_gp), false));
        });
      } else
        Stroke(pen, gdi => GdiplusGraphics.DrawPath(gdi, Extensions.ToGDI(path)), figure => figure.AddPath(Extensions.ToGDI(path), false));
    } catch (Exception ex) {
      // Errors are reported with both the pen and the path described.
      if (HandleError(ex, pen.ToString() + ", " + path.ToString()))
        throw;
    }
  }
  #endregion

  #region DrawPie
  
public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    // The pie's outline, including both radii, goes into the figure, so the fallback fills the
    // same edges the native pie draws.
    Stroke(pen, gdi => GdiplusGraphics.DrawPie(gdi, x, y, width, height, startAngle, sweepAngle), figure => figure.AddPie(x, y, width, height, startAngle, sweepAngle));
  }

  public void DrawPie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    Stroke(pen, gdi => GdiplusGraphics.DrawPie(gdi, x, y, width, height, startAngle, sweepAngle), figure => figure.AddPie(x, y, width, height, startAngle, sweepAngle));
  }
  #endregion

  #region DrawPolygon
  
/// <summary>
/// Follows DrawPath: an inset pen goes through InsetPenHelper, and each polygon it passes back is
/// stroked.
/// </summary>
public void DrawPolygon(Pen pen, PointF[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    if (pen.Alignment == PenAlignment.Inset) {
      Drawing.CommonSupport.InsetPenHelper.DrawPolygon(this, pen, points, GetInlinePenHelperDrawPathOptions(), delegate(IGraphics _gra, Pen _pen, PointF[] _points) {
        Stroke(_pen, gdi => GdiplusGraphics.DrawPolygon(gdi, Extensions.ToGDI(_points)), figure => figure.AddPolygon(Extensions.ToGDI(_points)));
      });
    } else
      Stroke(pen, gdi => GdiplusGraphics.DrawPolygon(gdi, Extensions.ToGDI(points)), figure => figure.AddPolygon(Extensions.ToGDI(points)));
  }

  public void DrawPolygon(Pen pen, Point[] points) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    if (pen.Alignment == PenAlignment.Inset) {
      // The helper takes float points, so integer points are converted to PointF one by one.
      Drawing.CommonSupport.InsetPenHelper.DrawPolygon(this, pen, System.Linq.Enumerable.ToArray (System.Linq.Enumerable.Select (points, _pt => new PointF(_pt.X, _pt.Y))), GetInlinePenHelperDrawPathOptions(), delegate(IGraphics _gra, Pen _pen, PointF[] _points) {
        Stroke(_pen, gdi => GdiplusGraphics.DrawPolygon(gdi, Extensions.ToGDI(_points)), figure => figure.AddPolygon(Extensions.ToGDI(_points)));
      });
    } else
      Stroke(pen, gdi => GdiplusGraphics.DrawPolygon(gdi, Extensions.ToGDI(points)), figure => figure.AddPolygon(Extensions.ToGDI(points)));
  }
  #endregion

  #region DrawRectangle
  
public void DrawRectangle(Pen pen, int x, int y, int width, int height) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    try {
      // The figure takes the rectangle as RectangleF even for integer input; the native call uses
      // the integer overload.
      Stroke(pen, gdi => GdiplusGraphics.DrawRectangle(gdi, x, y, width, height), figure => figure.AddRectangle(new System.Drawing.RectangleF(x, y, width, height)));
    } catch (Exception ex) {
      if (HandleError(ex, pen.ToString()))
        throw;
    }
  }

  public void DrawRectangle(Pen pen, float x, float y, float width, float height) {
    if (pen == null)
      throw new ArgumentNullException("pen");
    if (IsOutputSuspended())
      return;

    try {
      Stroke(pen, gdi => GdiplusGraphics.DrawRectangle(gdi, x, y, width, height), figure => figure.AddRectangle(new System.Drawing.RectangleF(x, y, width, height)));
    } catch (Exception ex) {
      if (HandleError(ex, pen.ToString()))
        throw;
    }
  }
  #endregion

  #region DrawString
  /// <summary>
  /// libgdiplus (Mono) sizes a font in points at 96 dpi whatever the resolution of the bitmap drawn on, so the texts
  /// of an export at 72 or 300 dpi came out 4/3 or a third of their size on paper; a font in pixels it sizes right.
  /// There a font in points is drawn and measured in pixels at the graphics' resolution, as GDI+ sizes it.
  /// </summary>
  private System.Drawing.Font TextFont(Font font) {
    // The font as converted by Extensions.ToGDI, returned unchanged when no adjustment applies.
    System.Drawing.Font gdifont= Extensions.ToGDI(font, true);
    float dpi= GdiplusGraphics.DpiY;
    // Adjusts only under libgdiplus, for a font in points, at a resolution other than 96 dpi.
    if (!s_libgdiplus || font.Unit != GraphicsUnit.Point || dpi == 96)
      return gdifont;
    // A 10 pt font at 300 dpi becomes 10 × 300 / 72 ≈ 41.67 pixels; at 72 dpi it becomes 10
    // pixels.
    float size= font.Size * dpi / 72;
    // The pixel font is reused while size, name and style match, so repeated texts in one font do
    // not create a font each time.
    if (dpiFont == null || dpiFont.Size != size || dpiFont.Name != gdifont.Name || dpiFont.Style != gdifont.Style) {
      // The previous font is disposed when another is needed, so a returned font must not be kept
      // past the next TextFont call, nor disposed by the caller.
      dpiFont?.Dispose();
      dpiFont= new System.Drawing.Font(gdifont.FontFamily, size, gdifont.Style, System.Drawing.GraphicsUnit.Pixel, gdifont.GdiCharSet, gdifont.GdiVerticalFont);
    }
    return dpiFont;
  }

  /// <summary>
  /// Owned by this wrapper; replaced by TextFont and disposed in Dispose.
  /// </summary>
  System.Drawing.Font dpiFont;

  /// <summary>
  /// libgdiplus' print graphics (PostScript, see HasNoDeviceBounds) take a pen's width in points where they take the
  /// shapes' coordinates in the page unit: printed lines were 300/72 as wide as in the exports at the printer's 300 dpi.
  /// There a line is drawn with a copy of its pen whose width is scaled by 72/dpi (a line thinner than 1 pt see Stroke).
  /// </summary>
  private System.Drawing.Pen GdiPen(Pen pen) {
    // The native pen from Extensions.ToGDI, returned as it is except on libgdiplus print graphics.
    System.Drawing.Pen gdipen= Extensions.ToGDI(pen, true);
    // Adjusts only under libgdiplus, on a graphics without device bounds, and only when DpiX is
    // not zero, since it divides by DpiX below.
    if (!s_libgdiplus || !HasNoDeviceBounds || GdiplusGraphics.DpiX == 0)
      return gdipen;
    // Each call replaces the previous copy. The returned pen is valid only until the next GdiPen
    // call and belongs to this wrapper.
    printPen?.Dispose();
    printPen= (System.Drawing.Pen) gdipen.Clone();
    // A pen 3 wide at 300 dpi becomes 3 × 72 / 300 = 0.72 wide.
    printPen.Width= gdipen.Width * 72 / GdiplusGraphics.DpiX;
    return printPen;
  }

  /// <summary>
  /// Owned by this wrapper; Stroke recognises it by reference to know the width was scaled.
  /// Disposed in Dispose.
  /// </summary>
  System.Drawing.Pen printPen;

  /// <summary>
  /// libgdiplus' print graphics stroke no line thinner than 1 pt, a device unit of their PostScript surface: hairlines and
  /// thin lines printed about 4 pixels wide at 300 dpi where an export at that resolution has 1. There such a solid line is
  /// filled instead, as the rectangles of its flattened segments, as wide as on a bitmap of the printer's resolution
  /// (as polygons: libgdiplus strokes the outline of a filled path 1 pt wide under an unscaled transform).
  /// </summary>
  private void Stroke(Pen pen, Action<System.Drawing.Pen> draw, Action<System.Drawing.Drawing2D.GraphicsPath> figure) {
    // Draws with the native call unless GdiPen returned the print copy of a solid, single-colour
    // pen that would come out under 1 pt wide. Such a line is filled instead, segment by segment,
    // along the flattened figure.
    System.Drawing.Pen gdipen= GdiPen(pen);
    float scale= 0;
    // Dashed, patterned and brush-filled pens keep scale at zero and are always drawn natively.
    if (gdipen == printPen && gdipen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid && gdipen.PenType == System.Drawing.Drawing2D.PenType.SolidColor)
      using (var transform= GdiplusGraphics.Transform) {
        float[] m= transform.Elements;
        // The square root of the transform's absolute determinant, the mean scale of its two axes:
        // a transform scaling by 2 and mirroring by -2 has determinant -4 and scale 2.
        scale= (float) Math.Sqrt(Math.Abs(m[0] * m[3] - m[1] * m[2]));
      }
    // The pen's width in pixels of the printer's resolution; printPen's is scaled by 72/dpi.
    float pixels= gdipen.Width * GdiplusGraphics.DpiX / 72 * scale;
    // The native stroke is kept when the line is at least 1 pt wide, that is when its width in
    // pixels reaches DpiX / 72: about 4.17 pixels at 300 dpi.
    if (scale == 0 || pixels * 72 >= GdiplusGraphics.DpiX) {
      draw(gdipen);
      return;
    }
    float half= Math.Max(pixels, 1) / scale / 2;
    using (var path= new System.Drawing.Drawing2D.GraphicsPath())
    using (var brush= new System.Drawing.SolidBrush(gdipen.Color)) {
      // The figure callback adds the same shape the native call would stroke. Flatten turns curves
      // into straight segments, which FillSegment can cover with rectangles.
      figure(path);
      path.Flatten();
      System.Drawing.PointF[] points= path.PathPoints;
      byte[] types= path.PathTypes;
      // start remembers the first point of the current subpath, so a closed subpath also gets its
      // closing segment.
      for (int i= 0, start= 0; i < points.Length; i++) {
        // A start point opens a new subpath; any other point ends a segment from the point before
        // it.
        if (types[i] == (byte) System.Drawing.Drawing2D.PathPointType.Start)
          start= i;
        else
          FillSegment(brush, points[i - 1], points[i], half);
        // The close flag sits on the last point of a subpath: the segment back to start is filled
        // too.
        if ((types[i] & (byte) System.Drawing.Drawing2D.PathPointType.CloseSubpath) != 0)
          FillSegment(brush, points[i], points[start], half);
      }
    }
  }

  /// <summary>The rectangle a segment covers as a line of width 2*half with square caps, which close the joins.</summary>
  private void FillSegment(System.Drawing.Brush brush, System.Drawing.PointF a, System.Drawing.PointF b, float half) {
    // A segment of zero length has no direction and is left out.
    float dx= b.X - a.X, dy= b.Y - a.Y, length= (float) Math.Sqrt(dx * dx + dy * dy);
    if (length == 0)
      return;
    // (dx, dy) becomes the segment's direction scaled to half, and (-dy, dx) is the normal of that
    // length.
    dx*= half / length;
    dy*= half / length;
    // The rectangle is extended by half beyond each end. From a = (0,0) to b = (10,0) with half
    // 0.5, the corners are (-0.5,0.5), (10.5,0.5), (10.5,-0.5) and (-0.5,-0.5).
    GdiplusGraphics.FillPolygon(brush, new[] { new System.Drawing.PointF(a.X - dx - dy, a.Y - dy + dx), new System.Drawing.PointF(b.X + dx - dy, b.Y + dy + dx),
                            new System.Drawing.PointF(b.X + dx + dy, b.Y + dy - dx), new System.Drawing.PointF(a.X - dx + dy, a.Y - dy - dx) });
  }

  /// <summary>
  /// libgdiplus' print graphics (PostScript, see HasNoDeviceBounds) take a text's position, and the size of a font
  /// in pixels, in points (1/72 inch) where they take the shapes' coordinates in the page unit: printed texts stood
  /// 300/72 as far from the page's corner as they should and, in pixels at the printer's resolution (TextFont), were
  /// as much too large. There a text is drawn under the transform scaled by 72/dpi, which takes both from pixels
  /// into points. (A metafile's graphics, without device bounds there too, has no resolution and is left as it was.)
  /// </summary>
  private void DrawText(Action<System.Drawing.Font> draw, Font font) {
    // The font from TextFont is used both for the plain draw and for the scaled one below.
    System.Drawing.Font gdifont= TextFont(font);
    // The transform is changed only under libgdiplus, on a graphics without device bounds, and
    // with a resolution to scale by.
    if (!s_libgdiplus || !HasNoDeviceBounds || GdiplusGraphics.DpiY == 0) {
      draw(gdifont);
      return;
    }
    using (var transform= GdiplusGraphics.Transform)
    using (var scaled= transform.Clone()) {
      // At 300 dpi the scale factor is 72 / 300 = 0.24. The scale is applied to a clone, so the
      // original transform stays intact for the restore.
      scaled.Scale(72 / GdiplusGraphics.DpiX, 72 / GdiplusGraphics.DpiY);
      // The scaled transform is in effect only for the draw; the finally block restores the
      // original even if drawing throws.
      GdiplusGraphics.Transform= scaled;
      try {
        draw(gdifont);
      } finally {
        GdiplusGraphics.Transform= transform;
      }
    }
  }

  
/// <summary>
/// A null format is passed on as null, so GDI+ uses its default layout.
/// </summary>
public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    try {
      // The brush is converted by Extensions.ToGDI, and the font comes through DrawText.
      DrawText(gdifont => GdiplusGraphics.DrawString(s, gdifont, Extensions.ToGDI(brush, true), Extensions.ToGDI(layoutRectangle), format != null ? Extensions.ToGDI(format) : null), font);
    } catch (Exception ex) {
      if (HandleError(ex, font.ToString () + ", " + brush.ToString()))
        throw;
    }
  }
  
public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    try {
      DrawText(gdifont => GdiplusGraphics.DrawString(s, gdifont, Extensions.ToGDI(brush, true), x, y, format != null ? Extensions.ToGDI(format) : null), font);
    } catch (Exception ex) {
      if (HandleError(ex, font.ToString () + ", " + brush.ToString()))
        throw;
    }
  }
  #endregion

  /// <summary>
  /// Draws an X of two diagonals reaching 2 units from center on each axis, straight on the given
  /// native Graphics, without suspension checks or Stroke.
  /// </summary>
  static void MakeCross(System.Drawing.Graphics gdiplusGraphics, PointF center, Pen pen) {
    int size= 2;
    gdiplusGraphics.DrawLine(Extensions.ToGDI(pen, true), center.X-size, center.Y-size, center.X+size, center.Y+size);
    gdiplusGraphics.DrawLine(Extensions.ToGDI(pen, true), center.X+size, center.Y-size, center.X-size, center.Y+size);
  }

  
/// <summary>
/// Ends the GDI+ container that matches the one BeginContainer returned.
/// </summary>
public void EndContainer(GraphicsContainer container) {
    if (container == null)
      throw new ArgumentNullException("container");
    GdiplusGraphics.EndContainer(Extensions.ToGDI(container, true));
  }

  #region EnumerateMetafile
  
/// <summary>
/// Replays a metafile onto this graphics. When a callback is given, each record is passed to it
/// with the library's record type, a play delegate for that record and this wrapper's drawing
/// factory.
/// </summary>
public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgsF args) {
    // Captured so that the callback can be given this wrapper's DrawingFactory.
    var self= this;
    System.Drawing.Graphics.EnumerateMetafileProc ecb= null;
    // The record type is cast by value in both directions: from GDI+ to the library for the
    // callback, and back again when the callback plays a record.
    if (args.Callback!= null)
      ecb= delegate(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback openCallback) { return args.Callback ((BriveVik.Drawing.Imaging.EmfPlusRecordType) recordType, flags, dataSize, data, delegate(BriveVik.Drawing.Imaging.EmfPlusRecordType innerRecordType, int innerFlags, int innerDataSize, IntPtr innerData) { openCallback ((System.Drawing.Imaging.EmfPlusRecordType) innerRecordType, innerFlags, innerDataSize, innerData); }, self.DrawingFactory); };
    // Unit and SourceRect go together: with both set, only that part of the metafile is drawn;
    // with neither, all of it is drawn.
    if (args.Unit != null && args.SourceRect != null)
      GdiplusGraphics.EnumerateMetafile(Extensions.ToGDI(metafile), Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect.Value), (System.Drawing.GraphicsUnit) args.Unit.Value, ecb, args.CallbackData, Extensions.ToGDI(args.ImageAttributes, true));
    else if (args.Unit == null && args.SourceRect == null)
      GdiplusGraphics.EnumerateMetafile(Extensions.ToGDI(metafile), Extensions.ToGDI(args.DestinationPoints), ecb, args.CallbackData, Extensions.ToGDI(args.ImageAttributes, true));
    else
      throw new ArgumentException("Die Unit und das SourceRect müssen beide angegeben sein oder beide fehlen.");
  }
  
/// <summary>
/// The same as the EnumerateMetafileArgsF overload, for its integer argument types.
/// </summary>
public void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgs args) {
    var self= this;
    System.Drawing.Graphics.EnumerateMetafileProc ecb= null;
    if (args.Callback!= null)
      ecb= delegate(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback openCallback) { return args.Callback ((BriveVik.Drawing.Imaging.EmfPlusRecordType) recordType, flags, dataSize, data, delegate(BriveVik.Drawing.Imaging.EmfPlusRecordType innerRecordType, int innerFlags, int innerDataSize, IntPtr innerData) { openCallback ((System.Drawing.Imaging.EmfPlusRecordType) innerRecordType, innerFlags, innerDataSize, innerData); }, self.DrawingFactory); };
    if (args.Unit != null && args.SourceRect != null)
      GdiplusGraphics.EnumerateMetafile(Extensions.ToGDI(metafile), Extensions.ToGDI(args.DestinationPoints), Extensions.ToGDI(args.SourceRect.Value), (System.Drawing.GraphicsUnit) args.Unit.Value, ecb, args.CallbackData, Extensions.ToGDI(args.ImageAttributes, true));
    else if (args.Unit == null && args.SourceRect == null)
      GdiplusGraphics.EnumerateMetafile(Extensions.ToGDI(metafile), Extensions.ToGDI(args.DestinationPoints), ecb, args.CallbackData, Extensions.ToGDI(args.ImageAttributes, true));
    else
      throw new ArgumentException("Die Unit und das SourceRect müssen beide angegeben sein oder beide fehlen.");
  }
  #endregion

  
/// <summary>
/// Unlike the region overload, it leaves the rectangle to GDI+ under the current transform.
/// </summary>
public void ExcludeClip(Rectangle rect) {
    GdiplusGraphics.ExcludeClip(Extensions.ToGDI(rect));
  }
  
/// <summary>
/// The region is combined in page units by CombineClipInPageUnits, with the Exclude mode.
/// </summary>
public void ExcludeClip(IRegion region) {
    if (region == null)
      throw new ArgumentNullException("region");
    CombineClipInPageUnits(Extensions.ToGDI(region), null, System.Drawing.Drawing2D.CombineMode.Exclude);
  }

  #region FillClosedCurve
  
/// <summary>
/// The fill mode comes before the tension here, unlike the DrawClosedCurve overloads.
/// </summary>
public void FillClosedCurve(Brush brush, Point[] points, FillMode fillmode, float tension) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    // The brush is converted by Extensions.ToGDI; the fill mode is cast by value.
    GdiplusGraphics.FillClosedCurve(Extensions.ToGDI(brush, true), Extensions.ToGDI(points), (System.Drawing.Drawing2D.FillMode) fillmode, tension);
  }

  public void FillClosedCurve(Brush brush, PointF[] points, FillMode fillmode, float tension) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillClosedCurve(Extensions.ToGDI(brush, true), Extensions.ToGDI(points), (System.Drawing.Drawing2D.FillMode) fillmode, tension);
  }
  #endregion

  #region FillEllipse
  
public void FillEllipse(Brush brush, int x, int y, int width, int height) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillEllipse(Extensions.ToGDI(brush, true), x, y, width, height);
  }

  public void FillEllipse(Brush brush, float x, float y, float width, float height) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillEllipse(Extensions.ToGDI(brush, true), x, y, width, height);
  }
  #endregion

  #region FillPath
  
/// <summary>
/// Errors in path filling go to HandleError with the brush and path described.
/// </summary>
public void FillPath(Brush brush, IGraphicsPath path) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (path == null)
      throw new ArgumentNullException("path");
    if (IsOutputSuspended())
      return;

    try {
      GdiplusGraphics.FillPath(Extensions.ToGDI(brush, true), Extensions.ToGDI(path));
    } catch (Exception ex) {
      if (HandleError(ex, brush.ToString() + ", " + path.ToString()))
        throw;
    }
  }
  #endregion

  #region FillPie
  
public void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillPie(Extensions.ToGDI(brush, true), x, y, width, height, startAngle, sweepAngle);
  }

  public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillPie(Extensions.ToGDI(brush, true), x, y, width, height, startAngle, sweepAngle);
  }
  #endregion

  #region FillPolygon
  
public void FillPolygon(Brush brush, PointF[] points, FillMode fillMode) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;
      
    GdiplusGraphics.FillPolygon(Extensions.ToGDI(brush, true), Extensions.ToGDI(points), (System.Drawing.Drawing2D.FillMode) fillMode);
  }

  public void FillPolygon(Brush brush, Point[] points, FillMode fillMode) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (points == null)
      throw new ArgumentNullException("points");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillPolygon(Extensions.ToGDI(brush, true), Extensions.ToGDI(points), (System.Drawing.Drawing2D.FillMode) fillMode);
  }
  #endregion

  #region FillRectangle
  
public void FillRectangle(Brush brush, int x, int y, int width, int height) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillRectangle(Extensions.ToGDI(brush, true), x, y, width, height);
  }

  public void FillRectangle(Brush brush, float x, float y, float width, float height) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillRectangle(Extensions.ToGDI(brush, true), x, y, width, height);
  }
  #endregion

  #region FillRegion
  
/// <summary>
/// Only a WFRegion can be filled; any other IRegion makes the cast below throw.
/// </summary>
public void FillRegion(Brush brush, IRegion region) {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (region == null)
      throw new ArgumentNullException("region");
    if (IsOutputSuspended())
      return;

    GdiplusGraphics.FillRegion(Extensions.ToGDI(brush, true), ((WFRegion) region).reg);
  }
  #endregion

  
/// <summary>
/// Runs even while output is suspended.
/// </summary>
public void Flush() {
    GdiplusGraphics.Flush();
  }
  #endregion

  #region IGraphicsWithGetDC Member
  #region CreateGdiDeviceContext
  
/// <summary>
/// transferState is handed to the device context, which takes this graphics' state along when it is
/// true.
/// </summary>
public IGdiDeviceContext CreateGdiDeviceContext(bool transferState) {
    return new GdiContext.WFGDIContext(this, transferState);
  }
  #endregion
  #endregion

  #region IIntegerGraphics Member
  
/// <summary>
/// Converts the colour both ways around the Graphics' nearest-colour lookup.
/// </summary>
public Color GetNearestColor(Color color) {
    return Extensions.FromGDI(GdiplusGraphics.GetNearestColor(Extensions.ToGDI(color)));
  }
  
/// <summary>
/// Intersects with the region in page units, with the transform removed for the combine.
/// </summary>
public void IntersectClip(IRegion region) {
    if (region == null)
      throw new ArgumentNullException("region");
    CombineClipInPageUnits(Extensions.ToGDI(region), null, System.Drawing.Drawing2D.CombineMode.Intersect);
  }

  /// <summary>
  /// libgdiplus (Mono) turns a clip combined from a path and a further shape into a bitmap in world
  /// units whenever the clip is set for drawing under the world transform; a map's coordinates make that
  /// bitmap too large ("Path conversion requested ... Maximum size") and the clip was dropped, so what
  /// lies outside a map's mask was painted; on a page (in centimetres) the bitmap's cells were whole centimetres, so a
  /// rectangle's shape excluded for its shadow was cut in whole centimetres and the shadow lay over its fill.
  /// The region or path is combined (intersected or excluded) in page units (taken there
  /// through the world transform, as GDI+ holds the clip) and a clip that is no longer one rectangle is
  /// kept as one path of its scan rectangles, which libgdiplus takes through the transform as it is
  /// (GDI+ keeps the clip's paths, e.g. for a metafile).
  /// </summary>
  private void CombineClipInPageUnits(System.Drawing.Region region, System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.CombineMode combineMode)
  {
    var g = GdiplusGraphics;
    using (var m = g.Transform)
    {
      // The region is cloned, or a region is built from the path, so the caller's object is never
      // transformed here; exactly one of region and path is expected.
      using (var r = region != null ? region.Clone() : new System.Drawing.Region(path))
      {
        // Without a world transform, world and page units coincide and the region is combined as
        // it is.
        if (m.IsIdentity)
        {
          SetClipInPageUnits(g, r, combineMode);
          return;
        }
        // The region is taken into page units first; then the transform is removed, so SetClip
        // takes the page-unit region as given.
        r.Transform(m);
        g.ResetTransform();
        try
        {
          SetClipInPageUnits(g, r, combineMode);
        }
        finally
        {
          // Restored in a finally block, so a failing SetClip still leaves the caller's transform
          // in place.
          g.Transform = m;
        }
      }
    }
  }

  /// <summary>
  /// libgdiplus also turns a clip of paths into a bitmap of its bounds when it combines it, and refuses one over
  /// 256 KB ("Path conversion requested ...", OutOfMemoryException): a page at 150 dpi, as "Report produzieren"
  /// draws, so the clip was dropped. Then the clip is combined by masks at the device's resolution instead.
  /// </summary>
  private static void SetClipInPageUnits(System.Drawing.Graphics g, System.Drawing.Region r, System.Drawing.Drawing2D.CombineMode combineMode)
  {
    // Combines r with the current clip. On success, KeepClipAsOnePath may rewrite the result into
    // one path of rectangles.
    try
    {
      g.SetClip(r, combineMode);
    }
    catch (OutOfMemoryException) when (s_libgdiplus)
    {
      // Only under libgdiplus does an OutOfMemoryException lead to the mask fallback; on other
      // platforms it reaches the caller.
      CombineClipByMask(g, r, combineMode);
      return;
    }
    // Not reached after the mask fallback, whose result is already one path.
    KeepClipAsOnePath(g);
  }

  /// <summary>
  /// The old clip and the new shape (in page units) are each filled into a mask (filling takes their paths as they
  /// are, without the bitmap), and the pixels the combination keeps become the clip: one path of their
  /// rectangles, rows that are alike joined.
  /// </summary>
  private static void CombineClipByMask(System.Drawing.Graphics g, System.Drawing.Region shape, System.Drawing.Drawing2D.CombineMode combineMode)
  {
    using (var clip = g.Clip)
    {
      // Both bounds are read through the same Graphics, in the units the clip is set in.
      System.Drawing.RectangleF a = clip.GetBounds(g), b = shape.GetBounds(g);
      // Intersect needs only the overlap and Replace only the new shape. Every other mode takes
      // the union, which covers all pixels the combination might keep.
      System.Drawing.RectangleF bounds = combineMode == System.Drawing.Drawing2D.CombineMode.Intersect ? System.Drawing.RectangleF.Intersect(a, b)
        : combineMode == System.Drawing.Drawing2D.CombineMode.Replace ? b : System.Drawing.RectangleF.Union(a, b);
      // Rounded outwards to whole units: bounds from (0.5,1.2) to (10.3,4.0) give the area from
      // (0,1) to (11,4), 11 by 3 cells.
      var area = System.Drawing.Rectangle.FromLTRB((int)Math.Floor(bounds.Left), (int)Math.Floor(bounds.Top), (int)Math.Ceiling(bounds.Right), (int)Math.Ceiling(bounds.Bottom));
      var scans = new System.Collections.Generic.List<System.Drawing.RectangleF>();
      // An area with no width or height keeps nothing, and the clip below becomes empty.
      if (area.Width > 0 && area.Height > 0)
      {
        // One cell per unit of the area, row by row: cell (x,y) is at y × area.Width + x in both
        // masks.
        bool[] inClip = FillMask(clip, area), inShape = FillMask(shape, area);
        // previous holds the runs of the last row that added rectangles, and firstOfPrevious the
        // index of its first rectangle in scans.
        var previous = new System.Collections.Generic.List<int>();
        int firstOfPrevious = 0;
        for (int y = 0; y < area.Height; y++)
        {
          var runs = new System.Collections.Generic.List<int>();
          for (int x = 0; x < area.Width; x++)
          {
            int i = y * area.Width + x;
            bool keep;
            // Each mode keeps a cell by the same rule GDI+ applies to region combination. Replace
            // falls to the default and keeps the new shape.
            switch (combineMode)
            {
              case System.Drawing.Drawing2D.CombineMode.Intersect: keep = inClip[i] && inShape[i]; break;
              case System.Drawing.Drawing2D.CombineMode.Union: keep = inClip[i] || inShape[i]; break;
              case System.Drawing.Drawing2D.CombineMode.Xor: keep = inClip[i] != inShape[i]; break;
              case System.Drawing.Drawing2D.CombineMode.Exclude: keep = inClip[i] && !inShape[i]; break;
              case System.Drawing.Drawing2D.CombineMode.Complement: keep = !inClip[i] && inShape[i]; break;
              default: keep = inShape[i]; break;
            }
            // runs holds pairs of start and end (exclusive) of kept cells. A row keeping x = 2, 3,
            // 4 and 7 gives [2,5,7,8]: a cell next to the last run extends it, and any other kept
            // cell opens a new pair.
            if (keep && (runs.Count == 0 || runs[runs.Count - 1] != x))
            {
              runs.Add(x);
              runs.Add(x + 1);
            }
            else if (keep)
              runs[runs.Count - 1] = x + 1;
          }
          // A non-empty row equal to the previous one adds no rectangles; instead each rectangle
          // of that previous row grows one unit in height.
          if (y > 0 && runs.Count > 0 && System.Linq.Enumerable.SequenceEqual(runs, previous))
          {
            for (int k = firstOfPrevious; k < scans.Count; k++)
              scans[k] = new System.Drawing.RectangleF(scans[k].X, scans[k].Y, scans[k].Width, scans[k].Height + 1);
            continue;
          }
          // A row that differs starts a new band: its rectangles are added one unit high and it
          // becomes the row to compare with.
          firstOfPrevious = scans.Count;
          for (int k = 0; k < runs.Count; k += 2)
            scans.Add(new System.Drawing.RectangleF(area.X + runs[k], area.Y + y, runs[k + 1] - runs[k], 1));
          previous = runs;
        }
      }
      // A combination that keeps no cell becomes an empty clip, so nothing is drawn afterwards.
      if (scans.Count == 0)
      {
        g.SetClip(System.Drawing.Rectangle.Empty);
        return;
      }
      using (var path = new System.Drawing.Drawing2D.GraphicsPath())
      {
        // All rectangles form one path that replaces the clip, already combined.
        path.AddRectangles(scans.ToArray());
        g.SetClip(path, System.Drawing.Drawing2D.CombineMode.Replace);
      }
    }
  }

  /// <summary>
  /// Returns, for each cell of area, whether the region covers it. It is filled into an ARGB
  /// bitmap, where only covered pixels get alpha.
  /// </summary>
  private static bool[] FillMask(System.Drawing.Region region, System.Drawing.Rectangle area)
  {
    var mask = new bool[area.Width * area.Height];
    using (var bitmap = new System.Drawing.Bitmap(area.Width, area.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
    {
      using (var g = System.Drawing.Graphics.FromImage(bitmap))
      {
        // Moves the area's top-left corner to the bitmap's origin, so cell (0,0) is the area's
        // first unit.
        g.TranslateTransform(-area.X, -area.Y);
        // Filling takes the region's shape directly, without first turning it into a clip.
        g.FillRegion(System.Drawing.Brushes.Black, region);
      }
      var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, area.Width, area.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      try
      {
        var row = new int[area.Width];
        for (int y = 0; y < area.Height; y++)
        {
          // Each row starts at Scan0 plus y times Stride, so padding at the end of a row is
          // skipped. Each pixel is one int in this 32-bit format.
          System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, area.Width);
          for (int x = 0; x < area.Width; x++)
            mask[y * area.Width + x] = ((row[x] >> 24) & 0xff) >= 128;
        }
      }
      finally
      {
        bitmap.UnlockBits(data);
      }
    }
    return mask;
  }

  /// <summary>
  /// True when the Mono runtime type can be found; this is taken as the sign that System.Drawing
  /// runs on libgdiplus.
  /// </summary>
  private static readonly bool s_libgdiplus = Type.GetType("Mono.Runtime") != null;

  /// <summary>
  /// Under libgdiplus, rewrites the current clip as its scan rectangles: one rectangle as a
  /// rectangle clip, several as one path. An infinite clip, an empty one and one too large to scan
  /// are left as set.
  /// </summary>
  private static void KeepClipAsOnePath(System.Drawing.Graphics g)
  {
    if (!s_libgdiplus)
      return;
    using (var clip = g.Clip)
    using (var identity = new System.Drawing.Drawing2D.Matrix())
    {
      // An infinite clip has no scans to take, and it must stay unbounded.
      if (clip.IsInfinite(g))
        return;
      System.Drawing.RectangleF[] scans;
      try
      {
        // The identity matrix gives the scans in the clip's own coordinates, the page units the
        // callers have set.
        scans = clip.GetRegionScans(identity);
      }
      catch (OutOfMemoryException)
      {
        // Too large for libgdiplus's bitmap (see SetClipInPageUnits): the clip stays as it was set, one path.
        return;
      }
      // A single rectangle replaces the clip as a rectangle; zero scans leave it as it was.
      if (scans.Length == 1)
        g.SetClip(scans[0], System.Drawing.Drawing2D.CombineMode.Replace);
      if (scans.Length < 2)
        return;
      // Several rectangles form one path that replaces the clip.
      using (var path = new System.Drawing.Drawing2D.GraphicsPath())
      {
        path.AddRectangles(scans);
        g.SetClip(path, System.Drawing.Drawing2D.CombineMode.Replace);
      }
    }
  }
  
/// <summary>
/// Intersects the clip with a rectangle given in world units. Without a transform it is intersected
/// directly. A rotating or shearing transform is left to GDI+. A transform that only scales,
/// mirrors and moves maps the rectangle to one in page units, where it is intersected.
/// </summary>
public void IntersectClip(RectangleF rect) {
    var g= GdiplusGraphics;
    using (var m= g.Transform)
    {
      // libgdiplus (Mono) intersects wrongly under a mirroring transform (a map with north up):
      // the clip came out empty. A rectangle under a transform that only scales, mirrors and
      // moves stays a rectangle in page units, so it is intersected there, as GDI+ does.
      float[] e= m.Elements;
      // An identity transform still goes through SetClipInPageUnits, to get the mask fallback and
      // the one-path rewrite.
      if (m.IsIdentity)
      {
        using (var r = new System.Drawing.Region(Extensions.ToGDI(rect)))
          SetClipInPageUnits(g, r, System.Drawing.Drawing2D.CombineMode.Intersect);
        return;
      }
      // The matrix elements are m11, m12, m21, m22, dx, dy. A non-zero m12 or m21 means rotation
      // or shear, so the rectangle would not stay a rectangle.
      if (e[1] != 0 || e[2] != 0)
      {
        g.IntersectClip(Extensions.ToGDI(rect));
        return;
      }
      // Two opposite corners are enough for an axis-aligned mapping. Under y' = -y + 500, the
      // rectangle at (10,20) of size 30 by 40 maps to (10,480) and (40,440).
      var p= new[] { new System.Drawing.PointF(rect.Left, rect.Top), new System.Drawing.PointF(rect.Right, rect.Bottom) };
      m.TransformPoints(p);
      g.ResetTransform();
      try
      {
        // Min and max sort the mapped corners, so the example gives LTRB (10,440,40,480) with a
        // positive height.
        using (var r = new System.Drawing.Region(System.Drawing.RectangleF.FromLTRB(Math.Min(p[0].X, p[1].X), Math.Min(p[0].Y, p[1].Y), Math.Max(p[0].X, p[1].X), Math.Max(p[0].Y, p[1].Y))))
          SetClipInPageUnits(g, r, System.Drawing.Drawing2D.CombineMode.Intersect);
      }
      finally
      {
        g.Transform= m;
      }
    }
  }
  
/// <summary>
/// The integer overload is left to GDI+ under the current transform.
/// </summary>
public void IntersectClip(Rectangle rect) {
    GdiplusGraphics.IntersectClip(Extensions.ToGDI(rect));
  }
  
/// <summary>
/// Under a world transform, or without device bounds, visibility is tested against
/// WorldClipBounds(true). Otherwise GDI+ answers. The point overloads test with size zero.
/// </summary>
public bool IsVisible(Rectangle rect) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(rect.X, rect.Y, rect.Width, rect.Height) : GdiplusGraphics.IsVisible(Extensions.ToGDI(rect));
  }
  
public bool IsVisible(PointF point) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(point.X, point.Y, 0, 0) : GdiplusGraphics.IsVisible(Extensions.ToGDI(point));
  }
  
public bool IsVisible(float x, float y) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(x, y, 0, 0) : GdiplusGraphics.IsVisible(x, y);
  }
  
public bool IsVisible(int x, int y) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(x, y, 0, 0) : GdiplusGraphics.IsVisible(x, y);
  }
  
public bool IsVisible(float x, float y, float width, float height) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(x, y, width, height) : GdiplusGraphics.IsVisible(x, y, width, height);
  }
  
public bool IsVisible(int x, int y, int width, int height) {
    return HasWorldTransform || HasNoDeviceBounds ? IsVisibleInWorld(x, y, width, height) : GdiplusGraphics.IsVisible(x, y, width, height);
  }
  
/// <summary>
/// Measured with the font from TextFont, the same one DrawString gets, so ranges and drawn text
/// agree on libgdiplus.
/// </summary>
public IRegion[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat stringFormat) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (stringFormat == null)
      throw new ArgumentNullException("stringFormat");
    return Extensions.FromGDI(GdiplusGraphics.MeasureCharacterRanges(text, TextFont(font), Extensions.ToGDI(layoutRect), Extensions.ToGDI(stringFormat)));
  }
  
/// <summary>
/// All MeasureString overloads use TextFont, so a point font measures at the size it is drawn at.
/// </summary>
public SizeF MeasureString(string text, Font font) {
    if (font == null)
      throw new ArgumentNullException("font");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font)));
  }
  
public SizeF MeasureString(string text, Font font, SizeF layoutArea) {
    if (font == null)
      throw new ArgumentNullException("font");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), Extensions.ToGDI(layoutArea)));
  }
  
public SizeF MeasureString(string text, Font font, int width) {
    if (font == null)
      throw new ArgumentNullException("font");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), width));
  }
  
public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (stringFormat == null)
      throw new ArgumentNullException("stringFormat");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), Extensions.ToGDI(origin), Extensions.ToGDI(stringFormat)));
  }
  
public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (stringFormat == null)
      throw new ArgumentNullException("stringFormat");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), Extensions.ToGDI(layoutArea), Extensions.ToGDI(stringFormat)));
  }
  
public SizeF MeasureString(string text, Font font, int width, StringFormat format) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (format == null)
      throw new ArgumentNullException("format");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), width, Extensions.ToGDI(format)));
  }
  
public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat, out int charactersFitted, out int linesFilled) {
    if (font == null)
      throw new ArgumentNullException("font");
    if (stringFormat == null)
      throw new ArgumentNullException("stringFormat");
    return Extensions.FromGDI(GdiplusGraphics.MeasureString(text, TextFont(font), Extensions.ToGDI(layoutArea), Extensions.ToGDI(stringFormat), out charactersFitted, out linesFilled));
  }
  
/// <summary>
/// GDI+ ArgumentExceptions, for example from a non-invertible matrix, are rethrown with the current
/// transform, the operand and the order attached.
/// libgdiplus (Mono) multiplies its clip matrix by the inverse in the same order instead of the reverse one,
/// so under a scaled transform (a page exported at its resolution) the clip lay elsewhere and what was drawn
/// after the multiplication (a legend's colour patches, an analysis's symbols inside its clipped map) was clipped away; there the product is set as the
/// transform, which takes the clip along as GDI+ does.
/// </summary>
public void MultiplyTransform(Matrix matrix, MatrixOrder order) {
    // A singular matrix, or any other ArgumentException, is rethrown as a MatrixMultiplyException
    // carrying the current transform, the operand and the order.
    if (matrix == null)
      throw new ArgumentNullException("matrix");
    try {
      // The converted matrix is disposed after the multiply.
      using (System.Drawing.Drawing2D.Matrix m= Extensions.ToGDI(matrix))
        if (s_libgdiplus)
          using (var t= GdiplusGraphics.Transform) {
            // Under libgdiplus, the product is computed on a copy of the world transform and
            // assigned back, instead of calling MultiplyTransform on the Graphics.
            t.Multiply(m, (System.Drawing.Drawing2D.MatrixOrder) order);
            GdiplusGraphics.Transform= t;
          }
        else
          GdiplusGraphics.MultiplyTransform(m, (System.Drawing.Drawing2D.MatrixOrder) order);
    } catch (ArgumentException ex) {
      // Transform is read while handling the error, so the exception shows the transform as it was
      // when the multiply failed.
      throw new Exceptions.MatrixMultiplyException(Transform, matrix, order, ex);
    }
  }
  
public void ResetClip() {
    GdiplusGraphics.ResetClip();
  }
  
public void ResetTransform() {
    GdiplusGraphics.ResetTransform();
  }
  
/// <summary>
/// Accepts only a state that Save returned as a WFGraphicsState; any other GraphicsState throws
/// ArgumentException.
/// </summary>
public void Restore(Drawing2D.GraphicsState gstate) {
    if (gstate== null)
      throw new ArgumentNullException ("gstate");
    var wgstate= gstate as WFGraphicsState;
    if (wgstate== null)
      throw new ArgumentException ("Muss vom Typ WFGraphicsState sein.", "gstate");
    System.Drawing.Drawing2D.GraphicsState zustand= wgstate.ToGDI ();
    GdiplusGraphics.Restore(zustand);
  }
  
public void RotateTransform(float angle, MatrixOrder order) {
    GdiplusGraphics.RotateTransform(angle, (System.Drawing.Drawing2D.MatrixOrder) order);
  }
  
/// <summary>
/// Wraps the native state so that Restore can take it back.
/// </summary>
public Drawing2D.GraphicsState Save() {
    WFGraphicsState zustand= new WFGraphicsState (GdiplusGraphics.Save());
    return zustand;
  }
  
public void ScaleTransform(float sx, float sy, MatrixOrder order) {
    GdiplusGraphics.ScaleTransform(sx, sy, (System.Drawing.Drawing2D.MatrixOrder) order);
  }
  
/// <summary>
/// Replaces the clip with the path directly, whereas the overload with a combine mode goes through
/// CombineClipInPageUnits.
/// </summary>
public void SetClip(IGraphicsPath path) {
    if (path == null)
      throw new ArgumentNullException("path");
    GdiplusGraphics.SetClip(Extensions.ToGDI(path));
  }
  
public void SetClip(IGraphics g) {
    if (g == null)
      throw new ArgumentNullException("g");
    GdiplusGraphics.SetClip(Extensions.ToGDI(g));
  }
  
public void SetClip(Rectangle rect, CombineMode combineMode) {
    GdiplusGraphics.SetClip(Extensions.ToGDI(rect), (System.Drawing.Drawing2D.CombineMode) combineMode);
  }
  
/// <summary>
/// Combined in page units like IntersectClip(IRegion), with any combine mode.
/// </summary>
public void SetClip(IGraphicsPath path, CombineMode combineMode) {
    if (path == null)
      throw new ArgumentNullException("path");
    CombineClipInPageUnits(null, Extensions.ToGDI(path), (System.Drawing.Drawing2D.CombineMode) combineMode);
  }
  
public void SetClip(RectangleF rect, CombineMode combineMode) {
    GdiplusGraphics.SetClip(Extensions.ToGDI(rect), (System.Drawing.Drawing2D.CombineMode) combineMode);
  }
  
/// <summary>
/// The region is set by GDI+ directly, under the current transform.
/// </summary>
public void SetClip(IRegion region, CombineMode combineMode) {
    if (region == null)
      throw new ArgumentNullException("region");
    GdiplusGraphics.SetClip(Extensions.ToGDI(region), (System.Drawing.Drawing2D.CombineMode) combineMode);
  }
  
public void SetClip(IGraphics g, CombineMode combineMode) {
    if (g == null)
      throw new ArgumentNullException("g");
    GdiplusGraphics.SetClip(Extensions.ToGDI(g), (System.Drawing.Drawing2D.CombineMode) combineMode);
  }
  
/// <summary>
/// Converts the points in place: they are copied out, transformed by the Graphics and written back
/// into pts, element by element.
/// </summary>
public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] pts) {
    if (pts == null)
      throw new ArgumentNullException("pts");
    System.Drawing.Point[] gppts= Extensions.ToGDI(pts);
    _gra.TransformPoints((System.Drawing.Drawing2D.CoordinateSpace) destSpace, (System.Drawing.Drawing2D.CoordinateSpace) srcSpace, gppts);
    for (int n= 0; n< pts.Length; ++n)
      pts[n]= Extensions.FromGDI(gppts[n]);
  }

  
public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts) {
    if (pts == null)
      throw new ArgumentNullException("pts");
    System.Drawing.PointF[] gpptsF= Extensions.ToGDI(pts);
    _gra.TransformPoints((System.Drawing.Drawing2D.CoordinateSpace) destSpace, (System.Drawing.Drawing2D.CoordinateSpace) srcSpace, gpptsF);
    for (int n= 0; n< pts.Length; ++n)
      pts[n]= Extensions.FromGDI(gpptsF[n]);
  }
  
/// <summary>
/// Moves the clip by the offset in world units; the transform is unchanged.
/// </summary>
public void TranslateClip(float dx, float dy) {
    GdiplusGraphics.TranslateClip(dx, dy);
  }
  
public void TranslateClip(int dx, int dy) {
    GdiplusGraphics.TranslateClip(dx, dy);
  }
  
public void TranslateTransform(float dx, float dy, MatrixOrder order) {
    GdiplusGraphics.TranslateTransform(dx, dy, (System.Drawing.Drawing2D.MatrixOrder) order);
  }
  #endregion

  #region Creating natives...
  /// <summary>
  /// Picks the native brush by the simple name of the runtime type, so a subclass with another name
  /// falls to the default case. Unknown types give a registered brush's own conversion, or null.
  /// The cached object is then marked as owned by WFGraphics.
  /// </summary>
  internal static object CreateGDIPlusBrushFromBrush(CachedObject brushIn) {
    if (brushIn == null)
      throw new ArgumentNullException ("brushIn");
    System.Drawing.Brush brush= null;
    string typeName= brushIn.GetType().Name;
    switch (typeName) {
      case "SolidBrush":
        // The colour goes over as its ARGB value.
        brush= new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb((brushIn as SolidBrush).Color.ToArgb()));
        break;
      case "HatchBrush": {
        var hb= (brushIn as HatchBrush);
        brush= new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle) hb.HatchStyle, Extensions.ToGDI(hb.ForegroundColor), Extensions.ToGDI(hb.BackgroundColor));
        break;
      }
      case "TextureBrush": {
        var tb= (brushIn as TextureBrush);
        // The texture brush's image is converted by Extensions.ToGDI; wrap mode and destination
        // rectangle are set in the constructor, and the transform afterwards when there is one.
        brush= new System.Drawing.TextureBrush ((System.Drawing.Image) Extensions.ToGDI (tb.Image), (System.Drawing.Drawing2D.WrapMode) tb.WrapMode, Extensions.ToGDI (tb.Destination));
        if (tb.Transform!= null)
          using (System.Drawing.Drawing2D.Matrix mat= Extensions.ToGDI (tb.Transform)) {
            (brush as System.Drawing.TextureBrush).Transform= mat;
          }
        break;
      }
      case "LinearGradientBrush": {
          var lgb= (brushIn as LinearGradientBrush);
          // Only the first two LinearColors are used, as start and end colour of the gradient
          // along the angle.
          brush= new System.Drawing.Drawing2D.LinearGradientBrush(Extensions.ToGDI(lgb.Rectangle), Extensions.ToGDI (lgb.LinearColors[0]), Extensions.ToGDI(lgb.LinearColors[1]), lgb.Angle);
          System.Drawing.Drawing2D.LinearGradientBrush ngdiplusBrush= (brush as System.Drawing.Drawing2D.LinearGradientBrush);
          ngdiplusBrush.GammaCorrection= lgb.GammaCorrection;
          ngdiplusBrush.WrapMode= (System.Drawing.Drawing2D.WrapMode) lgb.WrapMode;
          if (lgb.Transform != null)
            using (System.Drawing.Drawing2D.Matrix mat= Extensions.ToGDI (lgb.Transform)) {
              ngdiplusBrush.Transform= mat;
            }
          break;
        }
      case "PathGradientBrush": {
          var pgb= (brushIn as PathGradientBrush);
          var ngdiplusBrush= new System.Drawing.Drawing2D.PathGradientBrush(Extensions.ToGDI (pgb.Path));
          brush= ngdiplusBrush;
          ngdiplusBrush.CenterColor= Extensions.ToGDI(pgb.CenterColor);
          // Surround colours, blend and interpolation colours are set only when present, so the
          // brush keeps GDI+'s defaults otherwise.
          if (pgb.SurroundColors!= null)
            ngdiplusBrush.SurroundColors= Extensions.ToGDI(pgb.SurroundColors);
          ngdiplusBrush.CenterPoint= Extensions.ToGDI(pgb.CenterPoint);
          if (pgb.Blend != null)
            ngdiplusBrush.Blend= Extensions.ToGDI(pgb.Blend);
          if (pgb.InterpolationColors != null)
            ngdiplusBrush.InterpolationColors= Extensions.ToGDI(pgb.InterpolationColors);
          ngdiplusBrush.FocusScales= Extensions.ToGDI(pgb.FocusScales);
          ngdiplusBrush.WrapMode= (System.Drawing.Drawing2D.WrapMode) pgb.WrapMode;
          if (pgb.Transform!= null)
            using (System.Drawing.Drawing2D.Matrix mat= Extensions.ToGDI (pgb.Transform)) {
              ngdiplusBrush.Transform= mat;
            }
          break;
        }
      case "WideHatchBrush": {
          var whb= (brushIn as BriveVik.Drawing.SpecialBrushes.WideHatchBrush);
          // PrepareGetInnerBrush is called before InnerBrush is read. The inner brush's native
          // form is what gets returned.
          whb.PrepareGetInnerBrush();
          brush= whb.InnerBrush.ToGDI(true);
          break;
        }
      case "RadialGradientBrush": {
          var rgb= (brushIn as BriveVik.Drawing.SpecialBrushes.RadialGradientBrush);
          rgb.PrepareGetInnerBrush();
          brush= rgb.InnerBrush.ToGDI(true);
          break;
        }
      case "TextureBrushEx": {
          var tb= (brushIn as BriveVik.Drawing.SpecialBrushes.TextureBrushEx);
          tb.PrepareGetInnerBrush();
          brush= tb.InnerBrush.ToGDI(true);
          break;
        }
      // A brush that implements IRegisteredBrush supplies its own native brush; any other gives
      // null.
      default:
        var reg= (brushIn as IRegisteredBrush);
        if (reg != null)
          brush= reg.ToGDI();
        else
          brush= null;
        break;
    }
    // Set even when the result is null, before returning.
    brushIn.Owner= typeof (WFGraphics);
    return brush;
  }
  /// <summary>
  /// Builds a native pen from a library Pen, taking its brush or colour, width, caps, dashes, join,
  /// transform and alignment. A null argument gives null.
  /// </summary>
  internal static object CreateGDIPlusPenFromPen(CachedObject p) {
    if (p == null)
      return null;
    Pen p2= (Pen) p;
    System.Drawing.Pen gdiPen= new System.Drawing.Pen(Extensions.ToGDI(p2.Brush, true), p2.Width);
    // Width 0 stays 0 here, even if the constructor set another width.
    if (p2.Width== 0 && gdiPen.Width!= 0)
      gdiPen.Width= 0;
    // The constructor has taken the brush already. Assigned again, libgdiplus (Mono) keeps only a
    // pointer to the cached brush, which dangles once that brush is disposed.
    if (p2.Brush == null)
      gdiPen.Color= System.Drawing.Color.FromArgb(p2.Color.ToArgb());
    // The compound and dash arrays are cloned, so later changes to the library pen's arrays don't
    // reach the native pen.
    if (p2.CompoundArray != null && p2.CompoundArray.Length > 0)
      gdiPen.CompoundArray= (float[]) p2.CompoundArray.Clone();
    // A custom cap is converted by Extensions.ToGDI; any other cap is cast by value.
    if (p2.EndCap == LineCap.Custom)
      gdiPen.CustomEndCap= Extensions.ToGDI(p2.CustomEndCap);
    else
      gdiPen.EndCap= (System.Drawing.Drawing2D.LineCap) p2.EndCap;
    if (p2.StartCap == LineCap.Custom)
      gdiPen.CustomStartCap= Extensions.ToGDI(p2.CustomStartCap);
    else
      gdiPen.StartCap= (System.Drawing.Drawing2D.LineCap) p2.StartCap;
    gdiPen.DashCap= (System.Drawing.Drawing2D.DashCap) p2.DashCap;
    gdiPen.DashOffset= p2.DashOffset;
    if (p2.DashPattern != null)
      gdiPen.DashPattern= (float[]) p2.DashPattern.Clone();
    // DashStyle is assigned after DashPattern, so the library pen's DashStyle is the one in
    // effect.
    gdiPen.DashStyle= (System.Drawing.Drawing2D.DashStyle) p2.DashStyle;
    gdiPen.LineJoin= (System.Drawing.Drawing2D.LineJoin) p2.LineJoin;
    gdiPen.MiterLimit= p2.MiterLimit;
    // The native matrix is built from the six elements of the library transform and disposed after
    // assignment.
    if (p2.Transform != null)
      using (System.Drawing.Drawing2D.Matrix mat= new System.Drawing.Drawing2D.Matrix (p2.Transform.Elements[0], p2.Transform.Elements[1], p2.Transform.Elements[2], p2.Transform.Elements[3], p2.Transform.Elements[4], p2.Transform.Elements[5]))
        gdiPen.Transform= mat;
    gdiPen.Alignment= (System.Drawing.Drawing2D.PenAlignment) p2.Alignment;
    p.Owner= typeof (WFGraphics);
    return gdiPen;
  }
  /// <summary>
  /// Resolves the family through WFFontManager and builds the native font in the library font's
  /// unit. The names the native font ends up with are written back to the library font.
  /// </summary>
  internal static object CreateGDIPlusFontFromFont(CachedObject o) {
    Font f= o as Font;
    if (f == null)
      throw new ArgumentException("o");
    var wf= WFFontManager.Instance.Resolve(f.FontFamily, null);
    System.Drawing.FontFamily fam= wf.Native as System.Drawing.FontFamily;
    // A resolved family without a native System.Drawing.FontFamily throws ArgumentException.
    if (fam == null)
      throw new ArgumentException("FontFamily");
    System.Drawing.Font gdifont= new System.Drawing.Font(fam, f.Size, (System.Drawing.FontStyle) f.Style, (System.Drawing.GraphicsUnit) f.Unit, f.GdiCharSet, f.GdiVerticalFont);
    // Records the name GDI+ actually chose, next to the name it was asked for.
    f.SetFontName(gdifont.Name, gdifont.OriginalFontName);
    o.Owner= typeof (WFGraphics);
    return gdifont;
  }
  /// <summary>
  /// Builds a native GraphicsContainer from the library container's InternalData, through
  /// System.Drawing's non-public constructor that takes one Int32.
  /// </summary>
  internal static object CreateGDIPlusGraphicsContainerFromGraphicsContainer(CachedObject o) {
    GraphicsContainer gcon= o as GraphicsContainer;
    if (gcon == null)
      throw new ArgumentException("o");
    var type= typeof (System.Drawing.Drawing2D.GraphicsContainer);
    System.Reflection.BindingFlags cons_flags= System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
    // Looked up by reflection because the constructor is not public.
    System.Reflection.ConstructorInfo cons= type.GetConstructor(cons_flags, null, System.Reflection.CallingConventions.HasThis, new Type[] { typeof (System.Int32) }, null);
    System.Drawing.Drawing2D.GraphicsContainer ncon= cons.Invoke(new object[] {gcon.InternalData}) as System.Drawing.Drawing2D.GraphicsContainer;
    o.Owner= typeof (WFGraphics);
    return ncon;
  }
  /// <summary>
  /// Copies the colour matrix, the remap table and the wrap mode into new native image attributes.
  /// </summary>
  internal static object CreateGDIPlusImageAttributesFromImageAttributes(CachedObject o) {
    ImageAttributes ia_z= o as ImageAttributes;
    if (ia_z == null)
      throw new ArgumentException("o");
    System.Drawing.Imaging.ImageAttributes ia= new System.Drawing.Imaging.ImageAttributes();
    // The colour matrix and remap table are copied only when set, each with its own flag or adjust
    // type; the wrap mode is always set.
    if (ia_z.GetColorMatrix() != null)
      ia.SetColorMatrix(Extensions.ToGDI(ia_z.GetColorMatrix()), (System.Drawing.Imaging.ColorMatrixFlag) ia_z.GetColorMatrixFlag(), (System.Drawing.Imaging.ColorAdjustType) ia_z.GetColorAdjustType());
    if (ia_z.GetRemapTable() != null)
      ia.SetRemapTable(Extensions.ToGDI(ia_z.GetRemapTable()), (System.Drawing.Imaging.ColorAdjustType) ia_z.GetRemapAdjustType());
    ia.SetWrapMode((System.Drawing.Drawing2D.WrapMode) ia_z.GetWrapMode());
    o.Owner= typeof (WFGraphics);
    return ia;
  }
  #endregion

  #region GetBackingImage
  
/// <summary>
/// Wraps the image this Graphics draws on, as System.Drawing.GraphicsExtensions returns it.
/// </summary>
public IImage GetBackingImage() {
    return Extensions.FromGDI (System.Drawing.GraphicsExtensions.GetBackingImage (GdiplusGraphics));
  }
  
/// <summary>
/// True for a metafile device context, or for a Graphics whose backing image is a Metafile. Any
/// exception on the way gives false.
/// </summary>
bool InternalIsMetafileGraphics() {
    try {
      IntPtr hdc= GdiplusGraphics.GetHdc();
      const uint OBJ_ENHMETADC= 12;
      const uint OBJ_METADC= 4;
      uint objtype;
      try {
        objtype= WinApi.Win32.Gdi32.GetObjectType(hdc);
      } finally {
        // The device context is released in a finally block, before the result is examined.
        GdiplusGraphics.ReleaseHdc(hdc);
      }
      if (objtype == OBJ_ENHMETADC || objtype == OBJ_METADC)
        return true;
      
      // The backing image is read from a non-public field of System.Drawing.Graphics by
      // reflection.
      var bbref= typeof (System.Drawing.Graphics).GetField ("backingImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      var bbim= bbref.GetValue(GdiplusGraphics) as System.Drawing.Image;
      return bbim != null && bbim is System.Drawing.Imaging.Metafile;
    } catch (Exception) {
      // Any failure, including no device context or no such field, is answered as not a metafile.
      return false;
    }
  }
  #endregion

  #region IExtendedGraphics Member
  
/// <summary>
/// Resolutions as reported by System.Drawing.GraphicsExtensions for this Graphics.
/// </summary>
public float DpiXSpecified { get { return System.Drawing.GraphicsExtensions.DpiXSpecified (GdiplusGraphics); } }
  
public float DpiYSpecified { get { return System.Drawing.GraphicsExtensions.DpiYSpecified (GdiplusGraphics); } }
  #endregion

  #region IPrinterDriverNameSupport Member
  
/// <summary>
/// Read through BriveVik.GDI.Interop from the Graphics.
/// </summary>
public string GetDriverName() {
    string driverName= BriveVik.GDI.Interop.GraphicsInformation.GetDriverName(GdiplusGraphics);
    return driverName;
  }
  #endregion

  #region IGraphicsInformation Member
  
/// <summary>
/// A metafile graphics answers Metafile without asking the device. Otherwise the device capability
/// at index 2 is read and cast by value to GraphicsTechnology.
/// </summary>
public GraphicsTechnology GetTechnology() {
    if (InternalIsMetafileGraphics())
      return GraphicsTechnology.Metafile;
    // The device context is released in the finally block, whichever way the capability read ends.
    IntPtr hdc= GdiplusGraphics.GetHdc();
    int value;
    try {
      // Without the Win32 GDI library or its entry point, RasterDisplay is assumed instead.
      value= WinApi.Win32.Gdi32.GetDeviceCaps(hdc, 2);
    } catch (DllNotFoundException) {
      // Without GDI (Mono): the raster surface GDI+ draws on.
      value= (int) GraphicsTechnology.RasterDisplay;
    } catch (EntryPointNotFoundException) {
      value= (int) GraphicsTechnology.RasterDisplay;
    } finally {
      GdiplusGraphics.ReleaseHdc(hdc);
    }
    return (GraphicsTechnology) value;
  }
  #endregion
  #region IResolutionInformation Member
  
/// <summary>
/// Copies the four resolutions from the interop result into the library's type.
/// </summary>
public ResolutionInformation GetResolutionInformation() {
    BriveVik.GDI.Interop.GraphicsInformation.ResolutionInformation ri= BriveVik.GDI.Interop.GraphicsInformation.GetResolutionInformation(GdiplusGraphics);
    return new ResolutionInformation () {
      LogicalDpiX= ri.LogicalDpiX,
      LogicalDpiY= ri.LogicalDpiY,
      PhysicalDpiX= ri.PhysicalDpiX,
      PhysicalDpiY= ri.PhysicalDpiY
    };
  }
  #endregion

  /// <summary>
  /// Rejects values that are not defined members of RopModes; defined ones pass on as their numeric
  /// value.
  /// </summary>
  static int ToGdiRopMode(RopModes ropMode) {
    if (!Enum.IsDefined(typeof (RopModes), ropMode))
      throw new ArgumentOutOfRangeException("ropMode");
    return (int) ropMode;
  }
  /// <summary>
  /// The raster-operation overloads draw through GDIAccess, with the native pen handle from
  /// pen.Intern and the rop mode. The right and bottom edges are given as x+width and y+height.
  /// </summary>
  void IRopGraphics.DrawEllipse(Pen pen, RopModes ropMode, int x, int y, int width, int height) {
    using (GDIAccess helper= new GDIAccess(GdiplusGraphics, (IntPtr) pen.Intern, ToGdiRopMode(ropMode)))
      WinApi.Win32.Ellipse(helper.hDC, x, y, x+width, y+height);
  }
  void IRopGraphics.DrawLine(Pen pen, RopModes ropMode, int x1, int y1, int x2, int y2) {
    using (GDIAccess helper= new GDIAccess(GdiplusGraphics, (IntPtr) pen.Intern, ToGdiRopMode(ropMode))) {
      WinApi.Win32.MoveToEx(helper.hDC, x1, y1, new IntPtr(0));
      WinApi.Win32.LineTo(helper.hDC, x2, y2);
    }
  }
  void IRopGraphics.DrawLines(Pen pen, RopModes ropMode, Point[] points) {
    using (GDIAccess helper= new GDIAccess(GdiplusGraphics, (IntPtr) pen.Intern, ToGdiRopMode(ropMode))) {
      // Polyline takes the coordinates interleaved: (1,2), (3,4) becomes [1,2,3,4], with the point
      // count passed separately.
      int[] _pts= new int[points.Length*2];
      for (int n= 0; n< points.Length; n++) {
        _pts[2*n]= points[n].X;
        _pts[2*n + 1]= points[n].Y;
      }
      WinApi.Win32.Polyline(helper.hDC, _pts, points.Length);
      _pts= null;
    }
  }
  void IRopGraphics.DrawRectangle(Pen pen, RopModes ropMode, int x, int y, int width, int height) {
    using (GDIAccess helper= new GDIAccess(GdiplusGraphics, (IntPtr) pen.Intern, ToGdiRopMode(ropMode)))
      WinApi.Win32.Rectangle(helper.hDC, x, y, x+width, y+height);
  }

  #region IDisposable Support
  /// <summary>
  /// Runs once. With autodispose, the wrapped Graphics is disposed. The pixel font and print pen
  /// owned here are released, and _gra is cleared so that later use throws ObjectDisposedException.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    if (!disposedValue) {
      if (disposing) {
        // A Graphics passed to the constructor is left open for its owner.
        if (autodispose)
          GdiplusGraphics.Dispose();
        dpiFont?.Dispose();
        printPen?.Dispose();
        _gra= null;
      }
      disposedValue= true;
    }
  }
  
public void Dispose() {
    Dispose(true);
  }
  #endregion

  /// <summary>
  /// A printer whose name contains "pdf" in any letter case is answered as without alpha, before
  /// the Graphics is asked.
  /// </summary>
  public bool IsAlphaChannelSupported() {
    if (HackIsPdfPrinter())
      return false;
    bool alpha= System.Drawing.GraphicsExtensions.HasAlphaChannel(GdiplusGraphics);
    return alpha;
  }
  
/// <summary>
/// Looks up the printer settings through GraphicsAdditionalInfo. Without device info or a printer
/// name, the answer is false.
/// </summary>
bool HackIsPdfPrinter() {
    System.Drawing.Printing.PrinterSettings printerSettings;
    if (!GraphicsAdditionalInfo.Instance.GetDeviceInfo(this, out printerSettings) || printerSettings == null || printerSettings.PrinterName == null) return false;
    return printerSettings.PrinterName.ToLower().Contains("pdf");
  }
  
/// <summary>
/// Set by Dispose(bool), so a second Dispose does nothing.
/// </summary>
bool disposedValue;

  /// <summary>
  /// The HandleRef keeps the Graphics alive as long as the native handle taken from it is in use.
  /// </summary>
  System.Runtime.InteropServices.HandleRef IGdiPlusHandle.GetGdiPlusHandle() {
    var native= WinformsFactory.GetNativeGraphicsCore(this.GdiplusGraphics);
    return new System.Runtime.InteropServices.HandleRef(GdiplusGraphics, native);
  }
}
}
