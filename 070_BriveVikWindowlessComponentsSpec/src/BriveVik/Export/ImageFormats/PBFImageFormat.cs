/*
 * Turns a recorded drawing into a single vector tile written to a stream. SaveToStream stores the
 * target stream and replays the drawing through VecMetafileImageFormat, whose graphics come from
 * PbfDrawingFactory and which calls OnBegin before drawing and OnEnd after the image is saved.
 * Between those calls, component begin and end events mark elements and "GeographicLayer" layers.
 * Polygon, polyline, rectangle and path calls become features of the open layer, after their
 * points are transformed, snapped to a grid, simplified and mapped into the layer viewport. OnEnd
 * packs every layer that received features into one tile and writes it to OutputStream.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles;
using BriveVik.Maps.VectorTiles.IO;
using BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Pbf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Export.ImageFormats
{
    [DefaultResourceClass(typeof(PBF_Resources))]
    public class PBFImageFormat : VectorImageFormat
    {
        /// <summary>
        /// Flags that choose the attributes each feature carries; Default is Keys alone, so
        /// features get a "Key" entry but no "Name" entry unless Names is also set.
        /// </summary>
        [Flags]
        public enum AttributeOptions : ushort
        {
            // ReSharper disable once UnusedMember.Global
            None = 0,

            Keys = 1,
            Names = 2,

            Default = Keys,
        }

        /// <summary>
        /// Layer that receives features; while it is null, every drawing handler returns without
        /// adding anything.
        /// </summary>
        private IVectorTileLayer currentCreatedLayer;
        /// <summary>
        /// Layers that received at least one feature during one OnBegin/OnEnd pass; they are all
        /// written together as one tile.
        /// </summary>
        private readonly List<IVectorTileLayer> createdLayersForTile = new List<IVectorTileLayer>();
        /// <summary>
        /// Running id handed to each new feature; OnBegin does not reset it, so ids keep rising
        /// across saves made with the same instance.
        /// </summary>
        private ulong ulCurrentFeatureID;
        private string currentFeatureID;
        private string currentFeatureName;
        /// <summary>
        /// Nesting depth of layer components; only the outermost one creates a layer, so drawing
        /// inside nested layers lands in the outer layer.
        /// </summary>
        private int _layersStarted;
        private IRegion currentClipRgn;

        /// <summary>
        /// Maps pixel coordinates of the drawing area onto the current layer's viewport; it is
        /// replaced each time an outermost layer starts.
        /// </summary>
        private Matrix currentLayerOutputTransform = new Matrix();

        public int BufferWidth { get; set; } = 10;

        public VectorTileWriter.ClippingOptions ClippingOption { get; set; } = VectorTileWriter.ClippingOptions.Polygons;

        /// <summary>
        /// Grid step, in pixels, that coordinates are snapped to before simplification; zero or a
        /// negative value turns snapping off.
        /// </summary>
        public float GeneralizationRasterWidth { get; set; } = 1.5f;

        public AttributeOptions AttributeOption { get; set; } = AttributeOptions.Default;

        private RectangleF curContentRectanglePixel = RectangleF.Empty;

        public PBFImageFormat()
            : this(Factories.Instance)
        {
            // Any exception from DllCheck is swallowed, so construction always completes.
            try
            {
                DllCheck();
            }
            catch (Exception) { }
        }

        public PBFImageFormat(IDrawingFactory fact) : base(fact, PBF_Resources.PBFFormat, ImageFormat.Emf, ".pbf")
        {
        }

        private bool HasAttributeOption(AttributeOptions o)
        {
            // True only when every bit of o is set in AttributeOption, so passing None always
            // yields true.
            return (AttributeOption & o) == o;
        }

        protected override BaseImageFormat CreateBaseImageFormat(IDrawingFactory factory, IEmfDecoderCallback decoderCallback)
        {
            return new VecMetafileImageFormat(DrawingFactory, decoderCallback);
        }

        public override void SaveToStream(Stream s)
        {
            // The stream is kept only while GetMetafile replays the drawing, then released.
            m_stream = s;

            DecoderCallback cb = new DecoderCallback(this);
            GetMetafile(cb);

            m_stream = null;
        }

        protected override void OnSetClip(IRegion rgn, int rgnId, CombineMode cm)
        {
            // Clip names chain in non-replace modes, e.g. an Intersect with region id 7 after
            // "Clip_3" gives "Clip_3_Intersect_Clip_7".
            string newClipName = string.Format("Clip_{0}", rgnId);

            try
            {
                if (cm == CombineMode.Replace)
                {
                    currentClipRgn = rgn;
                }
                else
                {
                    // With no earlier clip, combining starts from an infinite region, so an
                    // Intersect leaves just rgn.
                    if (currentClipRgn == null)
                    {
                        currentClipRgn = DrawingFactory.CreateRegion();
                        currentClipRgn.MakeInfinite();
                    }

                    switch (cm)
                    {
                        case CombineMode.Complement:
                            currentClipRgn.Complement(rgn);
                            break;

                        case CombineMode.Intersect:
                            currentClipRgn.Intersect(rgn);
                            break;

                        case CombineMode.Exclude:
                            currentClipRgn.Exclude(rgn);
                            break;

                        case CombineMode.Union:
                            currentClipRgn.Union(rgn);
                            break;

                        case CombineMode.Xor:
                            currentClipRgn.Xor(rgn);
                            break;
                    }

                    newClipName = string.Format("{0}_{1}_{2}", _currentClipPath, cm, newClipName);
                }

                _currentClipPath = newClipName;

                OnNewClip(currentClipRgn, newClipName);
            }
            catch (Exception exception)
            {
                // Errors are reported through TraceHelper instead of being thrown, so drawing goes
                // on after a failed clip.
                TraceHelper.TraceAndReportError(exception, true, true);
            }
        }

        protected override bool WantsMetafileComments() => true;

        protected override void OnBegin(
            RectangleF contentRectanglePixel, RectangleF outputRectangleMm)
        {
            // Resets per-pass state so layers from an earlier save are not written again.
            currentCreatedLayer = null;
            createdLayersForTile.Clear();

            curContentRectanglePixel = contentRectanglePixel;
        }

        protected override void OnEnd()
        {
            // Only layers that received features are in the list, because empty layers are never
            // added.
            var tile = VectorTileWriter.CreateVectorTile(createdLayersForTile);

            VectorTileWriter.Write(OutputStream, tile, ClippingOption, BufferWidth);

            currentCreatedLayer = null;
            createdLayersForTile.Clear();
        }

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
            InternalOnPath(p, b, path, true);
        }

        protected override void OnPie(Pen p, Brush b, RectangleF frt, float startAngle, float sweep)
        {
        }

        protected override void OnPolygon(Pen p, Brush b, PointF[] points)
        {
            // Shapes drawn outside any layer are dropped.
            if (currentCreatedLayer == null)
                return;

            // A shape with no brush is unfilled, so it is stored as a line string rather than a
            // polygon.
            if (b == null)
            {
                OnPolyline(p, points);
                return;
            }

            AddFeature(GeometryType.Polygon, points);
        }

        protected override void OnPolyline(Pen p, PointF[] points)
        {
            if (currentCreatedLayer == null)
                return;

            AddFeature(GeometryType.LineString, points);
        }

        protected override void OnRectangle(Pen p, Brush b, RectangleF frt)
        {
            // The rectangle becomes its corner points and follows the polygon path, including the
            // no-brush fallback.
            OnPolygon(p, b, frt.ToPoints());
        }

        protected override void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, string text)
        {
        }

        protected override void OnBeginComponent(ComponentArgs e)
        {
            // An "Element" component supplies the Key and Name attributes for features drawn until
            // its matching end.
            if (e.Type == "Element")
            {
                currentFeatureID = e.Name;
                currentFeatureName = e.Caption;
            }

            if (!IsLayer(e.Class))
                return;

            ++_layersStarted;

            if (_layersStarted > 1)
                return;

            // The transform maps the drawing's pixel rectangle, from the origin to Size, onto the
            // new layer's viewport.
            currentCreatedLayer = VectorTileWriter.CreateVectorTileLayer(e.Caption, 4096u, 0u);
            currentLayerOutputTransform = GetBoundingBox().GetTransformation(currentCreatedLayer.GetViewport());
        }

        protected override void OnEndComponent(ComponentArgs e)
        {
            if (e.Type == "Element")
            {
                currentFeatureID = null;
                currentFeatureName = null;
            }

            if (!IsLayer(e.Class))
                return;

            --_layersStarted;

            // Only the end of the outermost layer finishes it.
            if (_layersStarted > 0)
                return;

            // Reaching the outermost end with no open layer means begin and end calls did not pair
            // up.
            if (currentCreatedLayer == null)
                throw new InvalidOperationException();

            // A layer with no features is not added to the tile.
            if (!currentCreatedLayer.VectorTileFeatures.Any())
                return;

            createdLayersForTile.Add(currentCreatedLayer);

            currentCreatedLayer = null;
        }

        /// <summary>
        /// Runs the drawing through the raster image pipeline, but swaps in graphics from
        /// PbfDrawingFactory so the drawing calls reach the decoder callback.
        /// </summary>
        private class VecMetafileImageFormat : PNGImageFormat
        {
            public VecMetafileImageFormat(IDrawingFactory fact, IEmfDecoderCallback decoderCallback)
                : base(fact)
            {
                DecoderCallback = decoderCallback;
                PbfDrawingFactory = new PbfDrawingFactory(fact, decoderCallback);
            }

            private IEmfDecoderCallback DecoderCallback { get; set; }

            private PbfDrawingFactory PbfDrawingFactory { get; set; }

            public override bool GetUseMetafileComments() => true;

            protected override void InternalCreateGraphics(DrawImageEventArgs e)
            {
                base.InternalCreateGraphics(e);

                e.Graphics = PbfDrawingFactory.CreateGraphics(e.Graphics);
            }

            protected override void InternalInitTransform(DrawImageEventArgs e)
            {
                base.InternalInitTransform(e);

                // The millimetre size is pixels divided by resolution times 25.4, e.g. 960 px at
                // 96 per inch gives 254 mm.
                DecoderCallback.OnBegin(
                    new RectangleF(PointF.Empty, Size),
                    new RectangleF(PointF.Empty, new SizeF((Size.Width / Resolution.Width) * 25.4f, (Size.Height / Resolution.Height) * 25.4f)));
            }

            protected override void InternalSaveImage(DrawImageEventArgs e)
            {
                base.InternalSaveImage(e);

                // OnEnd runs after the base save, so the tile is written only once the whole
                // drawing has been replayed.
                DecoderCallback.OnEnd();
            }
        }

        protected override void OnNewClip(IRegion rgn, string newClipName)
        {
            currentClipRgn = rgn;
        }

        private Rectangle GetBoundingBox()
        {
            // The drawing area in pixels, used both for culling and as the source rectangle of the
            // layer transform.
            return new Rectangle(Point.Empty, Size);
        }

        private static bool IsLayer(string subtype)
        {
            // Only components whose class is exactly "GeographicLayer" open or close layers.
            return subtype == "GeographicLayer";
        }

        private void DllCheck()
        {
        }

        private float Rasterize(float f)
        {
            // Rounds to the nearest grid multiple, e.g. 4.0 with step 1.5 gives 4/1.5 ≈ 2.67,
            // which rounds to 3, so the result is 4.5.
            return (float)Math.Round(f / GeneralizationRasterWidth) * GeneralizationRasterWidth;
        }

        private PointF Rasterize(PointF fpt)
        {
            if (GeneralizationRasterWidth <= 0)
                return fpt;

            fpt.X = Rasterize(fpt.X);
            fpt.Y = Rasterize(fpt.Y);

            return fpt;
        }

        private void Rasterize(PointF[] fpts)
        {
            for (int idx = 0; idx < fpts.Length; ++idx)
                fpts[idx] = Rasterize(fpts[idx]);
        }

        /// <summary>
        /// Works on a copy so the caller's array is untouched, then applies the current transform,
        /// culls, snaps, simplifies with tolerance 0.25, maps into the layer and converts to
        /// integer points with Ceiling.
        /// </summary>
        private IEnumerable<Point> TransformToOutput(PointF[] points)
        {
            var pts = new PointF[points.Length];
            Array.Copy(points, pts, points.Length);
            points = pts;

            CurrentTransform.TransformPoints(points);

            // A segment whose bounds miss the drawing area yields no points, and AddFeature then
            // skips it.
            if (!points.GetBoundingBox().IntersectsWith(GetBoundingBox()))
                return Enumerable.Empty<Point>();

            Rasterize(points);

            using (PolygonF polygon = new PolygonF(points))
            using (PolygonF simplifiedPolygon = polygon.Simplify(0.25f))
            {
                points = simplifiedPolygon.Points;
            }

            if (currentLayerOutputTransform != null)
                currentLayerOutputTransform.TransformPoints(points);

            return points.Select(_fpt => _fpt.Ceiling());
        }

        /// <summary>
        /// Splits the path into subpaths at Start markers and CloseSubpath flags. With a brush, all
        /// subpaths are gathered into one PolyPolygonF and added as polygon features. Without a
        /// brush, each subpath goes through OnPolygon, which stores it as a separate line string.
        /// </summary>
        private void InternalOnPath(Pen p, Brush b, IGraphicsPath path, bool drawing)
        {
            if (currentCreatedLayer == null)
                return;

            PointF[] points = new PointF[path.PointCount];
            if (path.PointCount > 0)
            {
                Array.Copy(path.PathPoints, points, path.PathPoints.Length);
            }

            PolyPolygonF polyPoly = new PolyPolygonF();
            bool isPoly = b != null;

            List<PointF> pointList = new List<PointF>();
            for (int idx = 0; idx < points.Length; ++idx)
            {
                PathPointType pointType = (PathPointType)path.PathTypes[idx];
                bool closed = (pointType & PathPointType.CloseSubpath) == PathPointType.CloseSubpath;

                pointType = pointType & PathPointType.PathTypeMask;

                if (pointType == PathPointType.Start)
                {
                    // An open subpath with fewer than two points is dropped when the next one
                    // starts.
                    if (pointList.Count >= 2 && drawing)
                    {
                        if (isPoly)
                            polyPoly.Add(new PolygonF(pointList.ToArray()));
                        else
                            OnPolygon(p, b, pointList.ToArray());
                    }
                    pointList.Clear();
                }

                pointList.Add(points[idx]);

                // A closed subpath is emitted at its close flag whatever its point count, and the
                // list restarts empty.
                if (closed)
                {
                    if (drawing)
                    {
                        if (isPoly)
                            polyPoly.Add(new PolygonF(pointList.ToArray()));
                        else
                            OnPolygon(p, b, pointList.ToArray());
                    }
                    pointList.Clear();
                }
            }

            // Flushes a trailing open subpath, which the loop only emits when a new Start point
            // follows it.
            if (pointList.Count >= 2 && drawing)
            {
                if (isPoly)
                    polyPoly.Add(new PolygonF(pointList.ToArray()));
                else
                    OnPolygon(p, b, pointList.ToArray());
            }

            if (isPoly && drawing && polyPoly.PolygonCount > 0)
                AddFeature(GeometryType.Polygon, polyPoly);

            polyPoly.Dispose();
        }

        /// <summary>
        /// Each entry of Shells becomes its own feature, and that entry's polygons supply the
        /// feature's point arrays as segments.
        /// </summary>
        private void AddFeature(GeometryType featureType, PolyPolygonF polyPoly)
        {
            for (int worldIdx = 0; worldIdx < polyPoly.ShellCount; ++worldIdx)
            {
                using (PolyPolygonF polygons = polyPoly.Shells[worldIdx])
                {
                    List<PointF[]> polygonSegments = new List<PointF[]>();
                    for (int i = 0; i < polygons.PolygonCount; ++i)
                    {
                        polygonSegments.Add(polygons.Polygons[i].Points);
                    }
                    AddFeature(featureType, polygonSegments);
                }
            }
        }

        private void AddFeature(GeometryType featureType, PointF[] points)
        {
            AddFeature(featureType, new[] { points });
        }

        private void AddFeature(GeometryType geometryType, IEnumerable<PointF[]> segments)
        {
            // Attribute values come from the current Element and are null when no element is open.
            var dict = new Dictionary<string, object>();
            if (HasAttributeOption(AttributeOptions.Keys))
                dict.Add("Key", currentFeatureID);

            if (HasAttributeOption(AttributeOptions.Names))
                dict.Add("Name", currentFeatureName);

            // The id is used up even if the feature is later dropped for having no geometry.
            IVectorTileFeature feat = VectorTileWriter.CreateVectorTileFeature(ulCurrentFeatureID++, dict, geometryType);

            foreach (var segment in segments)
            {
                Point[] pts = TransformToOutput(segment).ToArray();
                if (pts.Length == 0)
                    continue;

                VectorTileWriter.AddGeometry(feat, pts);
            }

            // The feature is added only if at least one segment survived culling, e.g. a shape
            // entirely outside the drawing area adds nothing.
            if (feat.Geometry.Count > 0)
                VectorTileWriter.AddFeature(currentCreatedLayer, feat);
        }
    }
}
