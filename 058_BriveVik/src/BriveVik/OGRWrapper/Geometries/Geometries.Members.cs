/*
 * Wraps OGR geometry handles in managed classes that turn them into drawing paths and polygons,
 * measure distances, pick inner points and apply affine transforms. It also builds OGR geometries
 * from polygon data. CreateFor picks the wrapper class from the OGR type code. CreateOwned also
 * marks the wrapper as owner, so _Dispose frees the native geometry, while other wrappers leave it
 * to its owner. Native access goes through Handle, which throws once the wrapper is disposed, and
 * GC.KeepAlive keeps the wrapper alive until native calls finish. Ring data reaches managed code
 * through CollectRings, where each subclass's FillGetPolygonArgs adds its rings to a list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.OGRWrapper.Implementation;

namespace BriveVik.OGRWrapper.Geometries
{
    /// <summary>
    /// Affine Abbildung für <see cref="Geometry.Transform"/>: x' = m11·x + m21·y + dx, y' = m12·x + m22·y + dy.
    /// </summary>
    public class Transformation2D
    {
        /// <summary>
        /// Identity by default: M11 and M22 are 1 and the rest are 0.
        /// </summary>
        public double M11 = 1, M12, M21, M22 = 1, Dx, Dy;

        public Transformation2D()
        {
        }

        public Transformation2D(double m11, double m12, double m21, double m22, double dx, double dy)
        {
            M11 = m11; M12 = m12; M21 = m21; M22 = m22; Dx = dx; Dy = dy;
        }

        /// <summary>Bildet alle Punkte einer einfachen OGR-Geometrie (Punkt oder Linie) ab.</summary>
        internal void Apply(IntPtr hGeom)
        {
            // OGR reports a point count only for points and curves, so containers such as Polygon
            // must apply this per ring.
            int n = NativeMethods.OGR_G_GetPointCount(hGeom);
            for (int i = 0; i < n; i++)
            {
                double x = NativeMethods.OGR_G_GetX(hGeom, i);
                double y = NativeMethods.OGR_G_GetY(hGeom, i);
                // Example: M11 = M22 = 2 and Dx = 10 map (3, 4) to (16, 8).
                NativeMethods.OGR_G_SetPoint_2D(hGeom, i, M11 * x + M21 * y + Dx, M12 * x + M22 * y + Dy);
            }
        }
    }

    public unsafe partial class Geometry
    {
        /// <summary>Die Geometrie gehört diesem Objekt und wird beim Entsorgen freigegeben.</summary>
        private bool m_bOwnsGeometry;

        /// <summary>
        /// Only stores the pointer; ownership is set only by CreateOwned.
        /// </summary>
        protected Geometry(OGRGeometry* pGeometry)
        {
            m_pGeometry = pGeometry;
        }

        /// <summary>
        /// Wrapper passender Art für eine OGR-Geometrie, die einem anderen Objekt gehört (oder null).
        /// </summary>
        protected internal static Geometry CreateFor(OGRGeometry* pGeometry)
        {
            if (pGeometry == null)
                return null;
            int type = NativeMethods.OGR_G_GetGeometryType((IntPtr)pGeometry);
            // Clearing the high bit drops OGR's 2.5D flag, and % 1000 drops the ISO Z/M offset, so
            // 0x80000003 and 3003 both become 3 (polygon).
            int flat = (type & 0x7fffffff) % 1000;
            switch (flat)
            {
                case 1: return new Point((OGRPoint*)pGeometry);
                case 2:
                    // Ringe eines Polygons melden sich als LineString (oder LinearRing = 101).
                    return new LineString((OGRLineString*)pGeometry);
                case 101: return new LinearRing((OGRLinearRing*)pGeometry);
                case 3: return new Polygon((OGRPolygon*)pGeometry);
                case 4: return new MultiPoint((OGRMultiPoint*)pGeometry);
                case 5: return new MultiLineString((OGRMultiLineString*)pGeometry);
                case 6: return new MultiPolygon((OGRMultiPolygon*)pGeometry);
                case 7: return new GeometryCollection((OGRGeometryCollection*)pGeometry);
                // Any other type code gets no wrapper.
                default: return null;
            }
        }

        /// <summary>
        /// Wrapper für eine eigene Kopie; sie wird mit dem Wrapper freigegeben.
        /// </summary>
        internal static Geometry CreateOwned(OGRGeometry* pGeometry)
        {
            Geometry g = CreateFor(pGeometry);
            if (g == null)
            {
                // The caller handed over ownership, so a geometry that cannot be wrapped is
                // destroyed here rather than left unreferenced.
                if (pGeometry != null)
                    NativeMethods.OGR_G_DestroyGeometry((IntPtr)pGeometry);
                return null;
            }
            // Only wrappers marked here free their native geometry in _Dispose.
            g.m_bOwnsGeometry = true;
            return g;
        }

        private void _Dispose()
        {
            // Borrowed geometries are not freed. Clearing the pointer makes later Handle access
            // throw and makes a second call harmless.
            if (m_bOwnsGeometry && m_pGeometry != null)
                NativeMethods.OGR_G_DestroyGeometry((IntPtr)m_pGeometry);
            m_pGeometry = null;
            m_bOwnsGeometry = false;
        }

        protected IntPtr Handle
        {
            get
            {
                if (m_pGeometry == null)
                    throw new ObjectDisposedException("Geometry");
                return (IntPtr)m_pGeometry;
            }
        }

        /// <summary>
        /// Liegt der Punkt in der Fläche? Linien und Punkte enthalten keine Punkte.
        /// </summary>
        public virtual bool Contains(PointF fpt)
        {
            // A geometry that yields no polygon rings contains nothing.
            PolyPolygonF pp = ToPolyPolygonF(0f);
            bool result = pp.PolygonCount > 0 && pp.Contains(fpt);
            GC.KeepAlive(this);
            return result;
        }

        public RectangleF GetBoundingBox()
        {
            var env = new double[4];
            NativeMethods.OGR_G_GetEnvelope(Handle, env);
            GC.KeepAlive(this);
            // OGR envelopes are ordered MinX, MaxX, MinY, MaxY, so the indices are reordered into
            // left, top, right, bottom.
            return RectangleF.FromLTRB((float)env[0], (float)env[2], (float)env[1], (float)env[3]);
        }

        /// <summary>
        /// Schwerpunkt der Geometrie.
        /// </summary>
        public PointF Centroid
        {
            get
            {
                // Type 1 is a point. It receives the centroid and is destroyed in finally.
                IntPtr hPoint = NativeMethods.OGR_G_CreateGeometry(1);
                try
                {
                    // A non-zero result is an OGR error, and the centre of the bounding box is
                    // returned instead.
                    if (NativeMethods.OGR_G_Centroid(Handle, hPoint) != 0)
                        return GetBoundingBox().GetCenter();
                    // Index 0 is the only point of the result geometry.
                    return new PointF((float)NativeMethods.OGR_G_GetX(hPoint, 0), (float)NativeMethods.OGR_G_GetY(hPoint, 0));
                }
                finally
                {
                    NativeMethods.OGR_G_DestroyGeometry(hPoint);
                    GC.KeepAlive(this);
                }
            }
        }

        /// <summary>
        /// Punkt, an dem die Geometrie dargestellt wird (der innere Punkt).
        /// </summary>
        public PointF GetRepresentativePoint()
        {
            // Uses the class-specific GetInnerPoint: the length midpoint for lines, a point inside
            // for polygons, the point itself for points.
            return GetInnerPoint();
        }

        /// <summary>
        /// Alle Ringe (bzw. Linien) der Geometrie als Polygone.
        /// </summary>
        public PolyPolygonF ToPolyPolygonF()
        {
            return ToPolyPolygonF(0f);
        }

        /// <summary>
        /// Wie <see cref="ToPolyPolygonF()"/>; ein Puffer größer null verbreitert jeden Ring.
        /// </summary>
        public PolyPolygonF ToPolyPolygonF(float fBuffer)
        {
            // Rings are read again from the native geometry on every call.
            List<PointF[]> rings = CollectRings();
            var result = new PolyPolygonF();
            foreach (PointF[] ring in rings)
            {
                // Empty rings add no polygon.
                if (ring.Length == 0)
                    continue;
                if (fBuffer > 0)
                    result.Add(ring.Length == 1 ? new PolygonF(ring[0], fBuffer, 24) : new PolygonF(ring, fBuffer));
                else
                    result.Add(new PolygonF(ring));
            }
            return result;
        }

        /// <summary>
        /// Alle Linien (bzw. Ringe) der Geometrie als Polylinien.
        /// </summary>
        public PolyPolylineF ToPolyPolylineF()
        {
            List<PointF[]> rings = CollectRings();
            var points = new List<PointF>();
            var counts = new List<int>();
            foreach (PointF[] ring in rings)
            {
                points.AddRange(ring);
                // Example: rings of 3 and 2 points give 5 points and counts {3, 2}. An empty ring
                // adds a count of 0.
                counts.Add(ring.Length);
            }
            return new PolyPolylineF(points.ToArray(), counts.ToArray());
        }

        /// <summary>
        /// Umriss der Geometrie, um die halbe sichtbare Ausdehnung (z.B. Symbolgröße) verbreitert.
        /// </summary>
        public PolyPolygonF GetShape(SizeF visualExtent)
        {
            // Example: a 10 x 6 symbol gives a buffer of 5.
            float fBuffer = Math.Max(visualExtent.Width, visualExtent.Height) / 2f;
            return ToPolyPolygonF(fBuffer);
        }

        private List<PointF[]> CollectRings()
        {
            var rings = new List<PointF[]>();
            _GetPolygonArgs args;
            // The handle lets the list travel through the native argument struct as an IntPtr. It
            // is freed in finally so the handle table does not keep the list alive.
            GCHandle h = GCHandle.Alloc(rings);
            try
            {
                args.hRings = GCHandle.ToIntPtr(h);
                // Each subclass's override adds its own rings to the list.
                FillGetPolygonArgs(&args);
            }
            finally
            {
                h.Free();
            }
            GC.KeepAlive(this);
            return rings;
        }

        /// <summary>
        /// Abstand zweier Punkte.
        /// </summary>
        protected static double GetDistanceTo(double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1, dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Abstand eines Punktes zur Strecke a-b.
        /// </summary>
        protected static double GetDistanceToSegment(PointF p, PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            // t is the projection of p onto a-b as a fraction of the segment length. A zero-length
            // segment uses t = 0, that is point a.
            double t = len2 == 0 ? 0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
            // Example: a = (0, 0), b = (10, 0), p = (15, 5) gives t = 1.5, clamped to 1, so the
            // distance to (10, 0) is about 7.07.
            t = Math.Max(0, Math.Min(1, t));
            return GetDistanceTo(p.X, p.Y, a.X + t * dx, a.Y + t * dy);
        }

        /// <summary>
        /// Zeichnet die Pfade der Geometrie mit Füllung und/oder Rand.
        /// </summary>
        protected void DrawPaths(LtDrawingOptions drwOps, bool fill)
        {
            // Without options or a graphics target, nothing is drawn.
            if (drwOps == null || drwOps.Graphics == null)
                return;
            foreach (IGraphicsPath path in ToGraphicsPath(drwOps.Graphics.DrawingFactory, drwOps.TransformGeometry))
            {
                // Each path is disposed right after drawing.
                using (path)
                {
                    // The fill is drawn before the stroke, so the outline stays on top.
                    if (fill && drwOps.Fill != null)
                        drwOps.Graphics.FillPath(drwOps.Fill, path);
                    if (drwOps.Stroke != null)
                        drwOps.Graphics.DrawPath(drwOps.Stroke, path);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Zeichnet über die Grafik der GDI+-Optionen.
        /// </summary>
        protected void DrawPaths(GdipDrawingOptions drwOps, bool fill)
        {
            if (drwOps == null)
                return;
            // A brush or pen that is not visible is passed as null, so that drawing step is
            // skipped.
            DrawPaths(new LtDrawingOptions(drwOps.grfx,
                drwOps.visibleBrush ? drwOps.brush : null,
                drwOps.visiblePen ? drwOps.pen : null,
                null), fill);
        }
    }

    public unsafe partial class LineString
    {
        /// <summary>Anzahl der Punkte.</summary>
        public int Count
        {
            get
            {
                int n = NativeMethods.OGR_G_GetPointCount(Handle);
                GC.KeepAlive(this);
                return n;
            }
        }

        /// <summary>Die Punkte der Linie.</summary>
        public PointF[] PointArray
        {
            get
            {
                // Handle is read once, and it throws if the wrapper is disposed.
                IntPtr h = Handle;
                int n = NativeMethods.OGR_G_GetPointCount(h);
                var pts = new PointF[n];
                for (int i = 0; i < n; i++)
                    pts[i] = new PointF((float)NativeMethods.OGR_G_GetX(h, i), (float)NativeMethods.OGR_G_GetY(h, i));
                GC.KeepAlive(this);
                return pts;
            }
        }

        /// <summary>
        /// Hängt die Linie als Figur an den Pfad an, geschlossen bei Ringen.
        /// </summary>
        protected void AddToGraphicsPath(IGraphicsPath path, Matrix applyTransform, bool closed)
        {
            PointF[] pts = PointArray;
            if (pts.Length == 0)
                return;
            // PointArray returns a fresh array, so transforming it in place leaves the geometry
            // unchanged.
            if (applyTransform != null)
                applyTransform.TransformPoints(pts);
            // A new figure keeps rings added to the same path separate.
            path.StartFigure();
            // A single point is doubled, so the path gets a zero-length line instead of nothing.
            if (pts.Length == 1)
                path.AddLines(new[] { pts[0], pts[0] });
            else
                path.AddLines(pts);
            if (closed)
                path.CloseFigure();
        }

        protected void Draw(LtDrawingOptions drwOps, bool closed)
        {
            DrawPaths(drwOps, closed);
        }

        public override void Draw(GdipDrawingOptions drwOps)
        {
            // Only rings are filled; open lines are only stroked.
            DrawPaths(drwOps, this is LinearRing);
        }

        /// <summary>Die native Ausgabe gibt es nur unter Windows.</summary>
        public override void Draw(GenericDrawingOptions drwOps)
        {
            throw new NotSupportedException("Native Geometrieausgabe ist nur unter Windows verfügbar.");
        }

        public override LtNativeGraphics.INativeGeometry* CreateNativeGeometry(LtNativeGraphics.IGraphics* pGraphics)
        {
            return null;
        }

        /// <summary>Eine Linie enthält keine Punkte.</summary>
        public override bool Contains(PointF fpt)
        {
            return false;
        }

        public override double GetDistanceTo(PointF fpt, double maxDistance)
        {
            PointF[] pts = PointArray;
            // An empty line counts as infinitely far away.
            if (pts.Length == 0)
                return double.MaxValue;
            if (pts.Length == 1)
                return GetDistanceTo(fpt.X, fpt.Y, pts[0].X, pts[0].Y);
            double best = double.MaxValue;
            // The result is the smallest distance to any segment.
            for (int i = 1; i < pts.Length; i++)
                best = Math.Min(best, GetDistanceToSegment(fpt, pts[i - 1], pts[i]));
            return best;
        }

        public override void Transform(Transformation2D trans)
        {
            trans.Apply(Handle);
            GC.KeepAlive(this);
        }

        /// <summary>Die Mitte der Linie (halbe Länge).</summary>
        public override PointF GetInnerPoint()
        {
            PointF[] pts = PointArray;
            if (pts.Length == 0)
                return PointF.Empty;
            double total = 0;
            for (int i = 1; i < pts.Length; i++)
                total += GetDistanceTo(pts[i - 1].X, pts[i - 1].Y, pts[i].X, pts[i].Y);
            // The first pass sums the length, and this pass walks to half of it. Example: (0,0),
            // (4,0), (4,6) give total 10 and half 5. The first segment ends at 4, the second gives
            // t = (5 − 4) / 6, so the result is (4, 1).
            double half = total / 2, run = 0;
            for (int i = 1; i < pts.Length; i++)
            {
                double seg = GetDistanceTo(pts[i - 1].X, pts[i - 1].Y, pts[i].X, pts[i].Y);
                // seg > 0 skips zero-length segments, which would otherwise be divided by.
                if (run + seg >= half && seg > 0)
                {
                    double t = (half - run) / seg;
                    return new PointF((float)(pts[i - 1].X + t * (pts[i].X - pts[i - 1].X)), (float)(pts[i - 1].Y + t * (pts[i].Y - pts[i - 1].Y)));
                }
                run += seg;
            }
            // Reached for a single point or a line of zero length.
            return pts[0];
        }
    }

    public unsafe partial class LinearRing
    {
        /// <summary>Ein Ring enthält die Punkte seiner Fläche.</summary>
        public override bool Contains(PointF fpt)
        {
            // Builds a fresh polygon from the ring's points on each call.
            return new PolygonF(PointArray).Contains(fpt);
        }

        public override double GetDistanceTo(PointF fpt, double maxDistance)
        {
            // A point inside the ring has distance 0; otherwise the distance to the outline is
            // used.
            return Contains(fpt) ? 0.0 : base.GetDistanceTo(fpt, maxDistance);
        }
    }

    /// <summary>
    /// Fläche mit Außenring und Löchern.
    /// </summary>
    public unsafe class Polygon : Geometry
    {
        public Polygon(OGRPolygon* pPolygon) : base((OGRGeometry*)pPolygon)
        {
        }

        /// <summary>Außenring zuerst, dann die Löcher.</summary>
        public List<LinearRing> Rings
        {
            get
            {
                var list = new List<LinearRing>();
                // The count from bfv bounds the index passed to bfu. Handle runs first, so the
                // disposed check comes before the direct m_pGeometry use.
                int n = Module1.bfv((OGRGeometryCollection*)Handle);
                for (int i = 0; i < n; i++)
                {
                    OGRGeometry* pRing = Module1.bfu((OGRGeometryCollection*)m_pGeometry, i);
                    // The ring wrappers are built directly, not through CreateOwned, so disposing
                    // them does not free the polygon's rings.
                    if (pRing != null)
                        list.Add(new LinearRing((OGRLinearRing*)pRing));
                }
                GC.KeepAlive(this);
                return list;
            }
        }

        /// <summary>Die Fläche als PolyPolygonF.</summary>
        public PolyPolygonF LtPolygon
        {
            get { return ToPolyPolygonF(0f); }
        }

        protected internal override void FillGetPolygonArgs(_GetPolygonArgs* pArgs)
        {
            int n = Module1.bfv((OGRGeometryCollection*)Handle);
            for (int i = 0; i < n; i++)
                Module1.anm(pArgs, (OGRLineString*)Module1.bfu((OGRGeometryCollection*)m_pGeometry, i), true);
            GC.KeepAlive(this);
        }

        /// <summary>Distance to the nearest ring (the nearest-feature search of border layers picks their lines, not the inside).</summary>
        public override double GetDistanceTo(PointF fpt, double maxDistance)
        {
            double best = double.MaxValue;
            // GetDistanceToOutline is used because LinearRing.GetDistanceTo returns 0 for points
            // inside. A polygon without rings gives double.MaxValue.
            foreach (LinearRing ring in Rings)
                best = Math.Min(best, ring.GetDistanceToOutline(fpt));
            return best;
        }

        public override void Draw(LtDrawingOptions drwOps)
        {
            DrawPaths(drwOps, true);
        }

        public override void Draw(GdipDrawingOptions drwOps)
        {
            DrawPaths(drwOps, true);
        }

        public override void Draw(GenericDrawingOptions drwOps)
        {
            throw new NotSupportedException("Native Geometrieausgabe ist nur unter Windows verfügbar.");
        }

        public override LtNativeGraphics.INativeGeometry* CreateNativeGeometry(LtNativeGraphics.IGraphics* pGraphics)
        {
            return null;
        }

        public override void Transform(Transformation2D trans)
        {
            // Apply cannot reach a polygon's points directly, so each ring is transformed on its
            // own.
            foreach (LinearRing ring in Rings)
                ring.Transform(trans);
        }

        /// <summary>Ein Punkt sicher in der Fläche.</summary>
        public override PointF GetInnerPoint()
        {
            PolyPolygonF pp = ToPolyPolygonF(0f);
            // Empty for a polygon that yields no rings.
            PointF result = pp.PolygonCount > 0 ? pp.InnerPoint : PointF.Empty;
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>Alle Ringe als geschlossene Figuren eines Pfads (Löcher durch die Füllregel).</summary>
        public override IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform)
        {
            // Alternate fill leaves areas covered an even number of times unfilled, which is how
            // holes stay empty.
            IGraphicsPath path = factory.CreateGraphicsPath(FillMode.Alternate);
            foreach (LinearRing ring in Rings)
                ring.AddTo(path, applyTransform);
            GC.KeepAlive(this);
            return new List<IGraphicsPath> { path };
        }
    }

    public unsafe partial class LinearRing
    {
        internal double GetDistanceToOutline(PointF fpt)
        {
            // Calls the LineString distance directly, which skips LinearRing's inside check.
            return base.GetDistanceTo(fpt, double.MaxValue);
        }

        internal void AddTo(IGraphicsPath path, Matrix applyTransform)
        {
            AddToGraphicsPath(path, applyTransform, true);
        }
    }

    public unsafe partial class GeometryCollection
    {
        public override LtNativeGraphics.INativeGeometry* CreateNativeGeometry(LtNativeGraphics.IGraphics* pGraphics)
        {
            return null;
        }
    }

    public unsafe partial class Point
    {
        public float X
        {
            get
            {
                // Index 0 is the only point of a point geometry.
                float x = (float)NativeMethods.OGR_G_GetX(Handle, 0);
                GC.KeepAlive(this);
                return x;
            }
        }

        public float Y
        {
            get
            {
                float y = (float)NativeMethods.OGR_G_GetY(Handle, 0);
                GC.KeepAlive(this);
                return y;
            }
        }

        /// <summary>Der Punkt selbst.</summary>
        public new PointF Centroid
        {
            // It hides Geometry.Centroid rather than overriding it, so a call through a Geometry
            // reference still uses the OGR centroid.
            get { return new PointF(X, Y); }
        }

        public override bool Contains(PointF fpt)
        {
            return false;
        }

        protected internal override void FillGetPolygonArgs(_GetPolygonArgs* pArgs)
        {
            Module1.anm(pArgs, (OGRLineString*)Handle, false);
            GC.KeepAlive(this);
        }

        /// <summary>Punkte werden von der Ebene als Symbole gezeichnet, nicht hier.</summary>
        public override void Draw(LtDrawingOptions drwOps)
        {
        }

        public override void Draw(GdipDrawingOptions drwOps)
        {
        }

        public override void Draw(GenericDrawingOptions drwOps)
        {
            throw new NotSupportedException("Native Geometrieausgabe ist nur unter Windows verfügbar.");
        }

        public override void Transform(Transformation2D trans)
        {
            // A point's count is 1, so Apply moves just that point.
            trans.Apply(Handle);
            GC.KeepAlive(this);
        }

        public override PointF GetInnerPoint()
        {
            // Resolves to this class's Centroid, which means the point's own coordinates.
            return Centroid;
        }

        /// <summary>Ein Punkt hat keinen Pfad.</summary>
        public override IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform)
        {
            return new List<IGraphicsPath>();
        }
    }
}

namespace BriveVik.OGRWrapper.Implementation
{
    /// <summary>
    /// Umwandlungen zwischen den Geometrien von BriveVik.Geometry und OGR (für Schreiben und WKT).
    /// </summary>
    internal static class OgrGeometryBuilder
    {
        /// <summary>Polygon(e) als OGR-MultiPolygon; jeder Ring wird ein eigenes Polygon, Löcher nach Enthaltensein.</summary>
        internal static IntPtr FromPolyPolygon(PolyPolygonF pp)
        {
            // Type 6 is a multipolygon, and it takes ownership of everything added to it directly.
            IntPtr hMulti = NativeMethods.OGR_G_CreateGeometry(6);
            IntPtr hCurrent = IntPtr.Zero;
            PolygonF outer = null;
            for (int i = 0; i < pp.PolygonCount; i++)
            {
                PolygonF polygon = pp.GetPolygon(i);
                PointF[] pts = polygon.Points;
                if (pts.Length == 0)
                    continue;
                // Holes are tested only against the most recent outer ring, so a hole must
                // directly follow its outer ring. Example: a clockwise square, then a
                // counter-clockwise square starting inside it, gives one polygon with a hole. A
                // following clockwise ring starts a new polygon.
                bool isHole = outer != null && outer.Contains(pts[0]) && polygon.RotationDirection != outer.RotationDirection;
                if (!isHole)
                {
                    hCurrent = NativeMethods.OGR_G_CreateGeometry(3);
                    // Ownership passes to the multipolygon, but hCurrent stays usable for adding
                    // rings.
                    NativeMethods.OGR_G_AddGeometryDirectly(hMulti, hCurrent);
                    outer = polygon;
                }
                // Every ring is closed and added as a linear ring (101).
                NativeMethods.OGR_G_AddGeometryDirectly(hCurrent, FromPoints(pts, 101, true));
            }
            return hMulti;
        }

        /// <summary>Punkte als OGR-Linie (2) oder Ring (101).</summary>
        internal static IntPtr FromPoints(PointF[] pts, int wkbType, bool close)
        {
            IntPtr h = NativeMethods.OGR_G_CreateGeometry(wkbType);
            foreach (PointF p in pts)
                NativeMethods.OGR_G_AddPoint_2D(h, p.X, p.Y);
            // Example: four square corners get the first corner appended, giving five points. An
            // already closed or empty list is left as it is.
            if (close && pts.Length > 0 && (pts[0].X != pts[pts.Length - 1].X || pts[0].Y != pts[pts.Length - 1].Y))
                NativeMethods.OGR_G_AddPoint_2D(h, pts[0].X, pts[0].Y);
            return h;
        }
    }
}
