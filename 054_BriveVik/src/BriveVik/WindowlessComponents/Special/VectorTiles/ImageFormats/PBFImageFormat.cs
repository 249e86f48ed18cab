/*
 * Turns the drawing calls of a rendered image into a Mapbox vector tile and writes it as protobuf.
 * SaveToStream hands a decoder callback to GetMetafile. The nested VecMetafileImageFormat renders
 * through graphics built by PbfDrawingFactory, calls OnBegin once its transform is set up, and
 * calls OnEnd after saving. OnBegin creates the shared tile, a GeographicLayer component opens the
 * current layer, and Element components supply the ID and caption used as feature tags; polygon,
 * polyline, rectangle and path calls then become features of that layer. Each ring goes through
 * TransformToOutput, clipping and ConvertGeometry, and OnEnd serializes the tile to OutputStream
 * and drops it.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;
using BriveVik.Export.ImageFormats;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats.Internal;
using Mapbox.Vector.Tile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static BriveVik.Drawing.RectangleFExtensions;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats
  {
  [DefaultResourceClass(typeof(PBF_Resources))]
  public class PBFImageFormat : VectorImageFormat
    {
    /// <summary>
    /// A flag set: Keys tags each feature with the element's name, Names with its caption, and
    /// Default turns on only Keys.
    /// </summary>
    [Flags]
    public enum AttributeOptions : ushort
      {
      None = 0,
      Keys = 1,
      Names = 2,
      Default = Keys
      }

    /// <summary>
    /// Decides how ClipPolygon and ClipPolylines treat geometry: NoClip passes rings through
    /// untouched, QuickClip uses PolyPolygonF.ClipQuick, and Clip intersects exactly with the
    /// buffered extent rectangle.
    /// </summary>
    public enum ClippingOptions : int
      {
      NoClip = 0,
      QuickClip = 1,
      Clip = 2
      }

    /// <summary>
    /// Grid step, in output pixels, that each point is snapped to before simplification; zero or
    /// less turns snapping off.
    /// </summary>
    public float GeneralizationRasterWidth { get; set; } = 1.5f;
    /// <summary>
    /// Margin around the tile in pixels; GetClipRectangle scales it to tile units before clipping.
    /// </summary>
    public int BufferWidth { get; set; } = 10;

    public ClippingOptions ClippingOption { get; set; } = ClippingOptions.QuickClip;
    public AttributeOptions AttributeOption { get; set; } = AttributeOptions.Default;

    public PBFImageFormat()
    : this(Drawing.Factories.Instance)
      {
      try
        {
        this.DllCheck();
        }
      catch (Exception)
        {

        }
      }

    /// <summary>
    /// Shared state: tile lives from OnBegin to OnEnd, currentLayer from the start to the end of
    /// the outermost GeographicLayer, and the feature ID and name only inside an Element component.
    /// </summary>
    private Tile tile = null;
    private Tile.Layer currentLayer = null;
    private Drawing.Drawing2D.Matrix currentLayerOutputTransform = new Drawing.Drawing2D.Matrix();
    private String currentFeatureID = null;
    private String currentFeatureName = null;
    /// <summary>
    /// Nesting depth of GeographicLayer components; only going from zero to one creates a layer,
    /// and only going back to zero finishes it.
    /// </summary>
    private int _layersStarted = 0;

    public PBFImageFormat(IDrawingFactory fact)
    : base(fact, PBF_Resources.PBFFormat, Drawing.Imaging.ImageFormat.Emf, ".pbf")
      {
      }

    /// <summary>
    /// True only when every bit of o is set, so with Default (Keys) asking for Names gives false.
    /// </summary>
    private Boolean HasAttributeOption(AttributeOptions o)
      {
      return (this.AttributeOption & o) == o;
      }

    protected override BaseImageFormat CreateBaseImageFormat(IDrawingFactory factory, IEmfDecoderCallback decoderCallback)
      {
      return new VecMetafileImageFormat(this.DrawingFactory, decoderCallback);
      }

    /// <summary>
    /// m_stream is set only while GetMetafile renders, so the decoder callbacks run with it in
    /// place, and it is cleared afterwards.
    /// </summary>
    public override void SaveToStream(Stream s)
      {
      this.m_stream = s;

      VectorImageFormat.DecoderCallback dc = new VectorImageFormat.DecoderCallback(this);

      this.GetMetafile(dc);

      this.m_stream = null;
      }

    /// <summary>
    /// Renders as the PNG format would, but through graphics built by PbfDrawingFactory, and drives
    /// OnBegin and OnEnd around the rendering.
    /// </summary>
    private class VecMetafileImageFormat : PNGImageFormat
      {
      public VecMetafileImageFormat(IDrawingFactory fact, IEmfDecoderCallback decoderCallback) : base(fact)
        {
        this.DecoderCallback = decoderCallback;
        this.PbfDrawingFactory = new PbfDrawingFactory(fact, decoderCallback);
        }

      private IEmfDecoderCallback DecoderCallback { get; set; }
      private PbfDrawingFactory PbfDrawingFactory { get; set; }

      public override Boolean GetUseMetafileComments()
        {
        return true;
        }

      protected override void InternalCreateGraphics(DrawImageEventArgs e)
        {
        base.InternalCreateGraphics(e);
        // The base graphics is passed to PbfDrawingFactory, which was built with the decoder
        // callback, and the result replaces it for all later drawing.
        e.Graphics = this.PbfDrawingFactory.CreateGraphics(e.Graphics);
        }

      protected override void InternalInitTransform(DrawImageEventArgs e)
        {
        base.InternalInitTransform(e);
        // OnBegin gets the pixel box and its size in millimetres, taking Resolution as pixels per
        // inch; for example 1024 pixels at 96 gives 1024 / 96 * 25.4 ≈ 270.9 mm.
        this.DecoderCallback.OnBegin(new RectangleF(PointF.Empty, this.Size),
                                     new RectangleF(PointF.Empty,
                                                    new SizeF(this.Size.Width / this.Resolution.Width * 25.4f,
                                                              this.Size.Height / this.Resolution.Height * 25.4f)));
        }

      protected override void InternalSaveImage(DrawImageEventArgs e)
        {
        base.InternalSaveImage(e);
        // OnEnd runs after the base save, so every drawing call has reached the layer before the
        // tile is written.
        this.DecoderCallback.OnEnd();
        }
      }
    #region Overrides

    /// <summary>
    /// Keeps currentClipRgn together with a name describing how it was built. Replace starts over
    /// from rgn; the other modes combine rgn into the current region, starting from an infinite one
    /// if none exists. Names chain, so "Clip_3" followed by Intersect with id 5 gives
    /// "Clip_3_Intersect_Clip_5". Errors are traced and swallowed.
    /// </summary>
    protected override void OnSetClip(IRegion rgn, Int32 rgnId, CombineMode cm)
      {
      String num = $"Clip_{rgnId}";
      try
        {
        if (cm == CombineMode.Replace)
          {
          this.currentClipRgn = rgn;
          }
        else
          {
          if (this.currentClipRgn == null)
            {
            this.currentClipRgn = this.DrawingFactory.CreateRegion();
        this.currentClipRgn.MakeInfinite();
            }

          switch (cm)
            {
            case CombineMode.Complement:
              this.currentClipRgn.Complement(rgn);
              break;

            case CombineMode.Intersect:
              this.currentClipRgn.Intersect(rgn);
              break;

            case CombineMode.Exclude:
              this.currentClipRgn.Exclude(rgn);
              break;

            case CombineMode.Union:
              this.currentClipRgn.Union(rgn);
              break;

            case CombineMode.Xor:
              this.currentClipRgn.Xor(rgn);
              break;
            }
          num = $"{this._currentClipPath}_{cm}_{num}";
          }

        this._currentClipPath = num;
        this.OnNewClip(this.currentClipRgn, num);
        }
      catch (Exception exc)
        {
        TraceHelper.TraceAndReportError(exc);
        }
      }

    private RectangleF curContentRectanglePixel = RectangleF.Empty;
    private IRegion currentClipRgn;

    protected override Boolean WantsMetafileComments()
      {
      return true;
      }

    /// <summary>
    /// Starts a fresh tile for each rendering and remembers the pixel content box.
    /// </summary>
    protected override void OnBegin(RectangleF contentRectanglePixel, RectangleF outputRectangleMm)
      {
      this.tile = new Tile();
      this.curContentRectanglePixel = contentRectanglePixel;
      }

    protected override void OnEnd()
      {
      // Serializes all collected layers at once, then drops the tile and the layer, so drawing
      // calls after this find no layer and are ignored until the next OnBegin.
      WriteTiles(this.OutputStream, this.tile, 0, 0, 0, false);
      this.currentLayer = null;
      this.tile = null;
      }

    /// <summary>
    /// Béziers, ellipses, images, pies and text add nothing to the tile; only polygons, polylines,
    /// rectangles and paths become features.
    /// </summary>
    protected override void OnBezier(Pen p, PointF[] points)
      {
      }

    protected override void OnEllipse(Pen p, Brush b, RectangleF frt)
      {
      }

    protected override void OnImage(IImage img, PointF[] pts, RectangleF srcPoints, ImageAttributes attribs)
      {
      }

    protected override void OnPath(Pen p, Brush b, IGraphicsPath path)
      {
      this.InternalOnPath(p, b, path, true);
      }

    protected override void OnPie(Pen p, Brush b, RectangleF frt, Single startAngle, Single sweep)
      {
      }

    /// <summary>
    /// Shapes drawn outside any GeographicLayer are dropped; a shape without a brush is only
    /// outlined and is stored as a LineString instead.
    /// </summary>
    protected override void OnPolygon(Pen p, Brush b, PointF[] points)
      {
      if (this.currentLayer == null)
        return;

      if (b == null)
        {
        this.OnPolyline(p, points);
        return;
        }

      this.AddFeature(Tile.GeomType.Polygon, points);
      }

    protected override void OnPolyline(Pen p, PointF[] points)
      {
      if (this.currentLayer == null)
        return;

      this.AddFeature(Tile.GeomType.LineString, points);
      }

    protected override void OnRectangle(Pen p, Brush b, RectangleF frt)
      {
      // ToPoints yields five points with the first one repeated, so the rectangle arrives as a
      // closed ring.
      this.OnPolygon(p, b, ToPoints(frt));
      }

    protected override void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, String text)
      {
      }

    /// <summary>
    /// Element components set the ID and caption that tag features until the element ends. Only the
    /// outermost GeographicLayer creates a layer; nested ones just raise the counter, so their
    /// shapes land in the outer layer.
    /// </summary>
    protected override void OnBeginComponent(ComponentArgs e)
      {
      if (e.Type == "Element")
        {
        this.currentFeatureID = e.Name;
        this.currentFeatureName = e.Caption;
        }

      if (!IsLayer(e.Class))
        return;
      this._layersStarted++;

      if (this._layersStarted > 1)
        return;

      this.currentLayer = new Tile.Layer();
      this.currentLayer.Name = e.Caption;

      // The declared tag keys follow the same options AddFeature uses to decide whether ID and
      // name are passed to ConvertAttributes.
      if (this.HasAttributeOption(AttributeOptions.Keys))
        this.currentLayer.Keys.Add("Key");
      if (this.HasAttributeOption(AttributeOptions.Names))
        this.currentLayer.Keys.Add("Name");

      // Transform from the pixel box to the layer's extent square, applied last in
      // TransformToOutput; with a 512-pixel image and extent 4096, the square is 8 times as wide.
      this.currentLayerOutputTransform = RectangleFExtensions.GetTransformation(this.GetBoundingBox(), this.GetCurrentLayerOutputBoundingBox());
      }

    /// <summary>
    /// The layer is finished only when the outermost GeographicLayer ends, and a layer without
    /// features is not added to the tile.
    /// </summary>
    protected override void OnEndComponent(ComponentArgs e)
      {
      if (e.Type == "Element")
        {
        this.currentFeatureID = null;
        this.currentFeatureName = null;
        }

      if (!IsLayer(e.Class))
        return;
      this._layersStarted--;

      if (this._layersStarted > 0)
        return;
      if (this.currentLayer == null)
        throw new InvalidOperationException();
      if (this.currentLayer.Features.Count == 0)
        return;
      this.tile.Layers.Add(this.currentLayer);
      this.currentLayer = null;
      }

    /// <summary>
    /// Overridden only to track the region; OnSetClip calls it with the region it has just built.
    /// </summary>
    protected override void OnNewClip(IRegion rgn, String newClipName)
      {
      this.currentClipRgn = rgn;
      }

    #endregion Overrides

    #region Private Methods

    private Rectangle GetBoundingBox()
      {
      return new Rectangle(Point.Empty, this.Size);
      }

    #endregion Private Methods

    #region Others

    private void DllCheck()
      {
      }

    /// <summary>
    /// A square whose side is the current layer's extent, or 4096 when no layer is open.
    /// </summary>
    private Rectangle GetCurrentLayerOutputBoundingBox()
      {
      Int32 s = (Int32)(this.currentLayer?.Extent ?? 4096);
      return new Rectangle(Point.Empty, new Size(s, s));
      }

    /// <summary>
    /// Writes the tile as a single protobuf message with protobuf-net.
    /// </summary>
    private static void WriteTiles(Stream stream, Tile tile, int x, int y, int z, bool convertToGeographicPosition = true)
      {
      var stream2 = stream;
      ProtoBuf.Serializer.Serialize(stream2, tile);
      }

    /// <summary>
    /// Rounds each point to integer tile units; Math.Round rounds halves to even, so 2.5 becomes 2
    /// and 3.5 becomes 4.
    /// </summary>
    private IEnumerable<Coordinate> ToCoordinates(IEnumerable<PointF> points)
      {
      return points.Select(_pt => new Coordinate() { Y = (Int32)Math.Round(_pt.Y), X = (Int32)Math.Round(_pt.X) });
      }

    /// <summary>
    /// Snaps to the nearest multiple of GeneralizationRasterWidth: with 1.5, 4.0 / 1.5 ≈ 2.67
    /// rounds to 3, giving 4.5.
    /// </summary>
    private Single Rasterize(Single f)
      {
      return (Single)Math.Round(f / this.GeneralizationRasterWidth) * this.GeneralizationRasterWidth;
      }

    private PointF Rasterize(PointF fpt)
      {
      if (this.GeneralizationRasterWidth <= 0)
        return fpt;

      fpt.X = this.Rasterize(fpt.X);
      fpt.Y = this.Rasterize(fpt.Y);

      return fpt;
      }

    /// <summary>
    /// Overwrites the entries of the given array.
    /// </summary>
    private void Rasterize(PointF[] fpts)
      {
      for (int i = 0; i < fpts.Length; i++)
        fpts[i] = this.Rasterize(fpts[i]);
      }

    /// <summary>
    /// Moves the points from drawing coordinates to pixels with CurrentTransform and returns
    /// nothing when their bounds miss the pixel box. Otherwise it snaps them to the grid,
    /// simplifies them with Simplify(0.25f) and maps them to tile units. The first steps overwrite
    /// the caller's array.
    /// </summary>
    private IEnumerable<PointF> TransformToOutput(PointF[] points)
      {
      this.CurrentTransform.TransformPoints(points);
      if (!PolygonF.GetBounds(points).IntersectsWith(this.GetBoundingBox()))
        return new PointF[0];

      this.Rasterize(points);
      using (var poly = new PolygonF(points))
      using (var s = poly.Simplify(0.25f))
        points = s.Points;

      if (this.currentLayerOutputTransform != null)
        this.currentLayerOutputTransform.TransformPoints(points);

      return points;
      }

    /// <summary>
    /// The extent square grown by BufferWidth, converted from pixels to tile units with integer
    /// arithmetic: 10 * 4096 / 512 gives 80, so the rectangle runs from -80 to 4176.
    /// </summary>
    private RectangleF GetClipRectangle()
      {
      var bufferWidth = this.BufferWidth * (Int32)(this.currentLayer?.Extent ?? 4096) / base.Size.Width;
      var outRt = this.GetCurrentLayerOutputBoundingBox();
      outRt.Inflate(bufferWidth, bufferWidth);

      return outRt;
      }

    /// <summary>
    /// NoClip passes the ring as given. Otherwise each clipped ring is turned to the requested
    /// winding and closed by repeating its first point if needed; (0,0),(10,0),(10,10), for
    /// example, gets (0,0) appended. The method is lazy, so clipping runs only when AddFeature
    /// enumerates it.
    /// </summary>
    private IEnumerable<PointF[]> ClipPolygon(PointF[] points, RotationDirections drehsinn)
      {
      if (this.ClippingOption == ClippingOptions.NoClip)
        {
        yield return points;
        yield break;
        }

      using (PolyPolygonF poly = new PolyPolygonF(points, new[] { points.Length }))
        {
        PolyPolygonF polyClipped;
        if (this.ClippingOption == ClippingOptions.Clip)
          polyClipped = poly & this.GetClipRectangle();
        else
          polyClipped = PolyPolygonF.ClipQuick(poly, this.GetClipRectangle());

        foreach (PolygonF s in polyClipped.Polygons)
          {
          PointF[] pts = s.Points;

          // Every ring is brought to the given order before encoding, so decoders tell shells
          // from holes by winding.
          var currentDrehsinn = s.RotationDirection;
          if (currentDrehsinn != drehsinn)
            pts = Enumerable.Reverse(pts).ToArray();

          if (pts[0] == pts[pts.Length - 1])
            yield return pts;
          else
            {
            pts = pts.Concat(new[] { pts[0] }).ToArray();
            yield return pts;
            }
          }

        polyClipped.Dispose();
        }
      }

    private IEnumerable<PointF[]> ClipPolylines(PointF[] points)
      {
      if (this.ClippingOption == ClippingOptions.NoClip)
        {
        yield return points;
        yield break;
        }

      // Splits the polyline into the pieces that lie inside the buffered rectangle, which is
      // converted to a PolyPolygonF here.
      using (PolyPolygonF clip = this.GetClipRectangle())
        foreach (PolylineF s in PolyPolygonF.SplitPolyline(clip, new PolylineF(points)))
          yield return s.Points;
      }

    /// <summary>
    /// Splits the path into figures: a Start point begins one, and a CloseSubpath flag ends one.
    /// With a brush, all figures collect into one PolyPolygonF and become polygon features, one per
    /// shell. Without a brush, each figure goes to OnPolygon with no brush and so becomes a
    /// LineString.
    /// </summary>
    private void InternalOnPath(Pen p, Brush b, IGraphicsPath path, Boolean drawing)
      {
      if (this.currentLayer == null)
        return;

      PointF[] pts = new PointF[path.PointCount];
      // The copy keeps the path's own points untouched by the later transforms, which overwrite
      // arrays in place.
      if (path.PointCount > 0)
        Array.Copy(path.PathPoints, pts, path.PathPoints.Length);

      PolyPolygonF poly = new PolyPolygonF();

      Boolean poll = b != null;

      List<PointF> all = new List<PointF>();
      for (Int32 i = 0; i < pts.Length; i++)
        {
        PathPointType pp = (PathPointType)path.PathTypes[i];

        Boolean closefigure = (pp & PathPointType.CloseSubpath) == PathPointType.CloseSubpath;
        pp = pp & PathPointType.PathTypeMask;

        if (pp == PathPointType.Start)
          {
          // An open figure with fewer than two points is dropped when a new one starts or the path
          // ends, while closed figures are emitted whatever their size.
          if (all.Count >= 2 & drawing)
            {
            if (poll)
              poly.Add(new PolygonF(all.ToArray()));
            else
              this.OnPolygon(p, b, all.ToArray());
            }
          all.Clear();
          }

        all.Add(pts[i]);

        if (closefigure)
          {
          if (drawing)
            {
            if (poll)
              poly.Add(new PolygonF(all.ToArray()));
            else
              this.OnPolygon(p, b, all.ToArray());
            }
          all.Clear();
          }
        }

      if (all.Count >= 2 & drawing)
        {
        if (poll)
          poly.Add(new PolygonF(all.ToArray()));
        else
          this.OnPolygon(p, b, all.ToArray());
        }

      if (poll & drawing)
        {
        if (poly.PolygonCount > 0)
          this.AddFeature(Tile.GeomType.Polygon, poly);
        }

      poly.Dispose();
      }

    /// <summary>
    /// Gives each shell of polyPoly its own feature, with its rings in the order the shell lists
    /// them, so AddFeature treats the first ring as the outer one.
    /// </summary>
    private void AddFeature(Tile.GeomType featureType, PolyPolygonF polyPoly)
      {
      for (Int32 i = 0; i < polyPoly.ShellCount; i++)
        using (PolyPolygonF shell = polyPoly.get_Shells(i))
          {
          List<PointF[]> pts = new List<PointF[]>();
          for (Int32 j = 0; j < shell.PolygonCount; j++)
            pts.Add(shell.Polygons[j].Points);

          this.AddFeature(featureType, pts);
          }
      }

    private void AddFeature(Tile.GeomType featureType, PointF[] points)
      {
      this.AddFeature(featureType, new[] { points });
      }

    /// <summary>
    /// Builds one feature from all rings, tagged with the element ID and/or name as the options
    /// allow. cur is passed by reference to every ConvertGeometry call of the feature. findings
    /// stays true only while every ring yields no commands, so the feature is stored once any ring
    /// produced geometry.
    /// </summary>
    private void AddFeature(Tile.GeomType featureType, IEnumerable<PointF[]> segments)
      {
      Tile.Feature feat = new Tile.Feature();
      feat.Type = featureType;
      feat.Geometry.Clear();
      feat.Tags.Clear();

      List<UInt32> attrs = currentLayer.ConvertAttributes(this.HasAttributeOption(AttributeOptions.Keys) ? this.currentFeatureID : null,
                                                          this.HasAttributeOption(AttributeOptions.Names) ? this.currentFeatureName : null);
      feat.Tags.AddRange(attrs);
      Boolean findings = true;
      Coordinate cur = new Coordinate();
      // The first ring is the shell and goes clockwise; the rings after it are its holes.
      RotationDirections drehsinn = RotationDirections.Clockwise;
      foreach (PointF[] s in segments)
        {
        PointF[] tpoints = this.TransformToOutput(s).ToArray();

        if (tpoints.Length == 0)
          continue;

        IEnumerable<PointF[]> clipPoints;

        if (featureType == Tile.GeomType.Polygon)
          {
          // The winding switches only after the first ring that survived TransformToOutput, so
          // that ring is the shell even if earlier ones were dropped.
          clipPoints = this.ClipPolygon(tpoints, drehsinn);
          drehsinn = RotationDirections.CounterClockwise;
          }
        else
          {
          clipPoints = this.ClipPolylines(tpoints);
          }

        foreach (PointF[] ps in clipPoints)
          {
          List<UInt32> interor = this.ToCoordinates(ps).ConvertGeometry(ref cur, feat.Type);

          feat.Geometry.AddRange(interor);

          findings &= interor.Count == 0;
          }
        }

      if (!findings)
        this.currentLayer.Features.Add(feat);
      }

    /// <summary>
    /// The order is top-left, top-right, bottom-right, bottom-left, then back to top-left.
    /// </summary>
    private static PointF[] ToPoints(RectangleF rt)
      {
      return new[] { rt.TopLeft, rt.TopRight(), rt.BottomRight, rt.BottomLeft(), rt.TopLeft };
      }

    /// <summary>
    /// Only components of class "GeographicLayer" open or close tile layers.
    /// </summary>
    private static Boolean IsLayer(String subtype)
      {
      return subtype == "GeographicLayer";
      }

    #endregion Others
    }
  }
