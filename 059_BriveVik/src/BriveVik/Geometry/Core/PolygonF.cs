/*
 * Stores rings and open polylines as managed float point arrays and computes area, centroid,
 * containment, length, distance, transformations and points along a line from them. PolygonF keeps
 * its points in m_points and creates a native copy only when GetCFPolygon is called; Attach and
 * Add free that copy through Destroy, so the next call rebuilds it from the new points. PolylineF
 * inherits the storage but measures without the closing edge. Its CreateSameType override makes
 * the inherited Transform, Simplify and Fix return PolylineF instances. LineF supplies the segment
 * math that both classes call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Geschlossener Linienzug (ein Ring) mit float-Koordinaten. Der Schlusspunkt wird nicht wiederholt.
    /// </summary>
    [DebuggerDisplay("PointCount = {PointCount}, Area = {Area}, Type = {GetType()}")]
    public partial class PolygonF : ICloneable, IDisposable
    {
        #region Value-Felder
        /// <summary>
        /// Constructors turn null point input into an empty array, so the members below read Length
        /// without a null check.
        /// </summary>
        protected PointF[] m_points;
        /// <summary>
        /// Native counterpart, null until GetCFPolygon builds it; this object owns it and frees it
        /// in Destroy.
        /// </summary>
        private unsafe CFPolygon* m_pNative;
        #endregion

        #region Konstruktoren
        public PolygonF()
        {
            m_points = new PointF[0];
        }

        public PolygonF(PointF[] points)
        {
            // Cloning the array copies the PointF values, so later changes to the caller's array
            // do not reach this polygon.
            m_points = points == null ? new PointF[0] : (PointF[])points.Clone();
        }

        public PolygonF(IEnumerable<PointF> points)
        {
            m_points = points == null ? new PointF[0] : points.ToArray();
        }

        public PolygonF(PolygonF polygon)
        {
            // Only the points are copied, never the native pointer, so each instance owns its own
            // native copy.
            if (polygon == null) throw new ArgumentNullException("polygon");
            m_points = (PointF[])polygon.m_points.Clone();
        }

        /// <summary>
        /// Polygon aus den vier Ecken des Rechtecks (links oben beginnend, im Uhrzeigersinn auf dem Bildschirm).
        /// </summary>
        public PolygonF(RectangleF rect)
        {
            // With y pointing down, this corner order gives a positive signed area, e.g. +2 for a
            // 2x1 rectangle at the origin.
            m_points = new PointF[] {
                new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
                new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
        }

        /// <summary>
        /// Kreis um den Mittelpunkt mit nPunkte Stuetzpunkten.
        /// </summary>
        public PolygonF(PointF center, float radius, int nPunkte)
        {
            // Counts below three, including zero and negative ones, are raised to three, so the
            // loop always yields at least a triangle.
            if (nPunkte < 3) nPunkte = 3;
            m_points = new PointF[nPunkte];
            for (int i = 0; i < nPunkte; i++)
            {
                // Points are spaced evenly, starting at angle 0; for center (0,0), radius 1 and
                // four points they come out near (1,0), (0,1), (-1,0), (0,-1).
                double a = 2.0 * Math.PI * i / nPunkte;
                m_points[i] = new PointF((float)(center.X + radius * Math.Cos(a)), (float)(center.Y + radius * Math.Sin(a)));
            }
        }

        /// <summary>
        /// Puffer der Breite fBuffer um den Linienzug pts.
        /// </summary>
        public PolygonF(PointF[] pts, float fBuffer)
        {
            PointF[][] rings = GeometryKernel.CFPolyline_buffer(pts, fBuffer);
            // The buffer can come back as several rings; only the ring with the largest absolute
            // area is kept. No ring at all gives an empty polygon.
            m_points = rings.Length > 0 ? rings.OrderByDescending(r => Math.Abs(SignedArea(r))).First() : new PointF[0];
        }

        internal unsafe PolygonF(CFPolygon* p)
        {
            // The points are copied out of p and the pointer is not stored, so m_pNative stays
            // null and this object never deletes p.
            if (p == null) throw new ArgumentNullException("p");
            m_points = GeometryKernel.GetPoints(p);
        }
        #endregion

        #region IDisposable-Implementierung
        ~PolygonF()
        {
            // Frees the native copy when Dispose was not called.
            Destroy();
        }

        public void Dispose()
        {
            Destroy();
            // The native copy is already freed at this point, so the finalizer is no longer
            // needed.
            GC.SuppressFinalize(this);
        }

        protected unsafe void Destroy()
        {
            // Resetting the pointer makes repeated calls do nothing and lets GetCFPolygon build a
            // fresh copy later.
            if (m_pNative != null)
            {
                GeometryKernel.CFPolygon_delete(m_pNative);
                m_pNative = null;
            }
        }
        #endregion

        #region Interop-Accessor-Methoden
        /// <summary>
        /// Gibt ein Pointer auf die interne CF-Struktur zurück. Sie gilt, solange dieses Objekt lebt.
        /// </summary>
        public unsafe CFPolygon* GetCFPolygon()
        {
            // The copy is built from the points as they are now and reused until Destroy clears
            // it. The second argument is true only for PolylineF instances.
            if (m_pNative == null)
                m_pNative = GeometryKernel.CFPolygon_new(m_points, this is PolylineF);
            return m_pNative;
        }

        internal void CheckUnmanaged()
        {
        }
        #endregion

        #region Value-Accessors
        /// <summary>
        /// Liefert ein leeres Polygon.
        /// </summary>
        public static PolygonF Empty
        {
            // A new instance is made on each call, so callers never share one mutable empty
            // polygon.
            get { return new PolygonF(); }
        }

        public PointF[] Points
        {
            // Returns the stored array itself, not a copy.
            get { return m_points; }
        }

        public int PointCount
        {
            get { return m_points.Length; }
        }

        public bool IsEmpty
        {
            get { return m_points.Length == 0; }
        }

        public RectangleF BoundingBox
        {
            get { return GetBounds(m_points); }
        }

        /// <summary>
        /// Flaeche (immer positiv).
        /// </summary>
        public double Area
        {
            // Dropping the sign makes both winding directions give the same value.
            get { return Math.Abs(SignedArea(m_points)); }
        }

        /// <summary>
        /// Umfang des geschlossenen Linienzugs.
        /// </summary>
        public double Circumference
        {
            // Passing closed = true adds the edge from the last point back to the first; a 3-4-5
            // right triangle has a circumference of 12.
            get { return GetLength(m_points, true); }
        }

        /// <summary>
        /// Flaechenschwerpunkt.
        /// </summary>
        public PointF Centroid
        {
            get { return GetCentroid(m_points); }
        }

        /// <summary>
        /// Drehsinn in Bildschirmkoordinaten (y nach unten): positive Flaeche nach der Gauss-Formel ist Uhrzeigersinn.
        /// </summary>
        public RotationDirections RotationDirection
        {
            get
            {
                // The rectangle (0,0),(2,0),(2,1),(0,1) has a signed area of +2, giving Clockwise.
                // The reversed order gives -2 and CounterClockwise. Collinear points give 0 and
                // None.
                double a = SignedArea(m_points);
                if (a > 0) return RotationDirections.Clockwise;
                if (a < 0) return RotationDirections.CounterClockwise;
                return RotationDirections.None;
            }
        }

        /// <summary>
        /// Der geschlossene Linienzug als PolylineF (Schlusspunkt = Anfangspunkt).
        /// </summary>
        public PolylineF Polyline
        {
            get
            {
                // An empty ring gives an empty polyline.
                if (m_points.Length == 0) return new PolylineF();
                // The extra slot takes a copy of the first point, so a triangle of three points
                // becomes a polyline of four points whose ends meet.
                PointF[] pts = new PointF[m_points.Length + 1];
                Array.Copy(m_points, pts, m_points.Length);
                pts[m_points.Length] = m_points[0];
                return new PolylineF(pts);
            }
        }
        #endregion

        #region Funktions-Operatoren
        public virtual object Clone()
        {
            // Copies the points only; the clone starts without a native copy.
            return new PolygonF(this);
        }

        /// <summary>
        /// Ersetzt die Punkte.
        /// </summary>
        public void Attach(PointF[] points)
        {
            // Destroy runs first so that the native copy built from the old points is freed; the
            // next GetCFPolygon call rebuilds it.
            Destroy();
            m_points = points == null ? new PointF[0] : (PointF[])points.Clone();
        }

        public void Add(PointF pt)
        {
            // The array is reallocated on every call, so adding n points one by one copies on the
            // order of n² points in all.
            Destroy();
            PointF[] pts = new PointF[m_points.Length + 1];
            Array.Copy(m_points, pts, m_points.Length);
            pts[m_points.Length] = pt;
            m_points = pts;
        }

        /// <summary>
        /// Liegt der Punkt im Polygon (gerade-ungerade-Regel)?
        /// </summary>
        public bool Contains(PointF pt)
        {
            // Even-odd test through ContainsPoint; an empty polygon contains nothing.
            return ContainsPoint(m_points, pt);
        }

        public bool Contains(float x, float y)
        {
            return ContainsPoint(m_points, new PointF(x, y));
        }

        public PolygonF Transform(Matrix m)
        {
            // CreateSameType keeps the runtime type, so this returns a PolylineF when it is called
            // on a PolylineF through a PolygonF reference.
            return CreateSameType(TransformPoints(m_points, m));
        }

        public PolygonF Transform(PointFTransformation transform)
        {
            return CreateSameType(m_points.Select(p => transform(p)).ToArray());
        }

        public PolygonF Transform(PointArrayFTransformation transform)
        {
            // The delegate receives a copy, so changing that array in place cannot alter this
            // polygon.
            return CreateSameType(transform((PointF[])m_points.Clone()));
        }

        /// <summary>
        /// Entfernt doppelte und ueberfluessige Punkte (Douglas-Peucker mit der Toleranz fToleranz).
        /// </summary>
        public PolygonF Simplify(float fToleranz)
        {
            // The last argument is true for plain PolygonF instances and false for PolylineF
            // instances.
            return CreateSameType(GeometryKernel.Simplify(m_points, fToleranz, !(this is PolylineF)));
        }

        /// <summary>
        /// Liefert ein Polygon ohne doppelte aufeinanderfolgende Punkte.
        /// </summary>
        public PolygonF Fix()
        {
            List<PointF> pts = new List<PointF>(m_points.Length);
            // Only neighbouring duplicates are dropped: (0,0),(1,0),(1,0),(1,1),(0,0) becomes
            // (0,0),(1,0),(1,1),(0,0).
            foreach (PointF p in m_points)
                if (pts.Count == 0 || pts[pts.Count - 1] != p) pts.Add(p);
            // A ring then also loses a last point equal to its first, because the closing point is
            // not repeated, leaving (0,0),(1,0),(1,1). A PolylineF keeps that point.
            if (!(this is PolylineF) && pts.Count > 1 && pts[0] == pts[pts.Count - 1]) pts.RemoveAt(pts.Count - 1);
            return CreateSameType(pts.ToArray());
        }

        public string Dump(bool withCoordinates)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("{0} PointCount={1}", GetType().Name, PointCount);
            if (withCoordinates)
                foreach (PointF p in m_points) sb.AppendFormat(" ({0};{1})", p.X, p.Y);
            return sb.ToString();
        }

        public override string ToString()
        {
            // Uses BoundingBox, which is RectangleF.Empty for an empty polygon.
            return string.Format("{0} Punkte: {1} Bounds: {2}", GetType().Name, PointCount, BoundingBox);
        }

        /// <summary>
        /// Testhilfe: loest eine Ausnahme des Geometriekerns aus.
        /// </summary>
        public static void DbgThrowElleMexException()
        {
            throw new GeometryException("ElleMex-Testausnahme");
        }

        public static implicit operator PolyPolygonF(PolygonF p)
        {
            // A null polygon converts to null instead of throwing.
            return p == null ? null : new PolyPolygonF(p);
        }

        protected virtual PolygonF CreateSameType(PointF[] points)
        {
            // PolylineF overrides this, which is how the shared Transform, Simplify and Fix keep
            // open lines open.
            return new PolygonF(points);
        }
        #endregion

        #region Helper
        /// <summary>
        /// Shoelace formula. The modulo wraps the last point to the first, so the closing edge
        /// counts without a repeated end point; a repeated end point would only add a zero term.
        /// For (0,0),(2,0),(2,1),(0,1) the cross terms are 0, 2, 2, 0, so the result is 4 / 2 = 2.
        /// Fewer than three points give 0.
        /// </summary>
        internal static double SignedArea(PointF[] pts)
        {
            double a = 0;
            int n = pts.Length;
            for (int i = 0; i < n; i++)
            {
                PointF p = pts[i], q = pts[(i + 1) % n];
                a += (double)p.X * q.Y - (double)q.X * p.Y;
            }
            return a / 2.0;
        }

        internal static RectangleF GetBounds(PointF[] pts)
        {
            // No points give RectangleF.Empty; a single point gives a zero-size rectangle at that
            // point.
            if (pts == null || pts.Length == 0) return RectangleF.Empty;
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (PointF p in pts)
            {
                if (p.X < l) l = p.X;
                if (p.X > r) r = p.X;
                if (p.Y < t) t = p.Y;
                if (p.Y > b) b = p.Y;
            }
            return RectangleF.FromLTRB(l, t, r, b);
        }

        internal static double GetLength(PointF[] pts, bool closed)
        {
            double len = 0;
            int n = pts.Length;
            // An open line of n points has n - 1 edges and a closed one has n. For (0,0),(3,4)
            // that gives 5 open and 10 closed; no points give 0 either way.
            int last = closed ? n : n - 1;
            for (int i = 0; i < last; i++)
            {
                PointF p = pts[i], q = pts[(i + 1) % n];
                double dx = (double)q.X - p.X, dy = (double)q.Y - p.Y;
                len += Math.Sqrt(dx * dx + dy * dy);
            }
            return len;
        }

        internal static PointF GetCentroid(PointF[] pts)
        {
            int n = pts.Length;
            if (n == 0) return PointF.Empty;
            double a = 0, cx = 0, cy = 0;
            // Area-weighted centroid. The sum a is twice the signed area, so dividing by 3 * a
            // matches dividing by six times the area. For the square (0,0),(2,0),(2,2),(0,2), a =
            // 8 and both coordinate sums are 24, so the centroid is (1,1).
            for (int i = 0; i < n; i++)
            {
                PointF p = pts[i], q = pts[(i + 1) % n];
                double f = (double)p.X * q.Y - (double)q.X * p.Y;
                a += f;
                cx += ((double)p.X + q.X) * f;
                cy += ((double)p.Y + q.Y) * f;
            }
            // Near-zero area, as for one or two points or collinear points, would mean dividing by
            // almost nothing, so the plain average is used instead; for (0,0),(4,0) that is (2,0).
            if (Math.Abs(a) < 1e-12)
                return new PointF((float)pts.Average(p => p.X), (float)pts.Average(p => p.Y));
            return new PointF((float)(cx / (3 * a)), (float)(cy / (3 * a)));
        }

        internal static bool ContainsPoint(PointF[] pts, PointF pt)
        {
            bool inside = false;
            int n = pts.Length;
            // Casts a ray from pt towards +x and flips inside for each edge (j, i) it crosses. j
            // trails i and starts at the last point, which covers the closing edge.
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                // An edge counts only if exactly one of its ends has a Y greater than pt.Y. This
                // half-open rule counts a vertex on the ray once. A horizontal edge never
                // qualifies, so the division never has a zero denominator.
                if (((pts[i].Y > pt.Y) != (pts[j].Y > pt.Y)) &&
                    (pt.X < (double)(pts[j].X - pts[i].X) * (pt.Y - pts[i].Y) / ((double)pts[j].Y - pts[i].Y) + pts[i].X))
                    inside = !inside;
            }
            return inside;
        }

        internal static PointF[] TransformPoints(PointF[] pts, Matrix m)
        {
            // Works on a copy; a null matrix or an empty array leaves the copy unchanged.
            PointF[] copy = (PointF[])pts.Clone();
            if (m != null && copy.Length > 0) m.TransformPoints(copy);
            return copy;
        }
        #endregion
    }

    /// <summary>
    /// Offener Linienzug mit float-Koordinaten.
    /// </summary>
    [DebuggerDisplay("PointCount = {PointCount}, Length = {Length}, Type = {GetType()}")]
    public partial class PolylineF : PolygonF
    {
        public PolylineF() { }

        public PolylineF(PointF[] points) : base(points) { }

        public PolylineF(IEnumerable<PointF> points) : base(points) { }

        public PolylineF(PolylineF polyline) : base(polyline) { }

        internal unsafe PolylineF(CFPolyline* p) : base((CFPolygon*)p) { }

        /// <summary>
        /// Laenge des Linienzugs.
        /// </summary>
        public double Length
        {
            // No closing edge, unlike Circumference.
            get { return GetLength(m_points, false); }
        }

        /// <summary>
        /// Winkel (Bogenmass) der Verbindung vom ersten zum letzten Punkt.
        /// </summary>
        public double Angle
        {
            get
            {
                // Fewer than two points give 0. Otherwise this is the chord from the first to the
                // last point, whatever the path in between.
                if (m_points.Length < 2) return 0;
                return new LineF(m_points[0], m_points[m_points.Length - 1]).Angle;
            }
        }

        public new PolylineF Transform(Matrix m)
        {
            // These methods hide the base versions, so the static type is PolylineF. Through a
            // PolygonF reference the base versions run, and they still return a PolylineF via
            // CreateSameType.
            return new PolylineF(TransformPoints(m_points, m));
        }

        public new PolylineF Transform(PointFTransformation transform)
        {
            return new PolylineF(m_points.Select(p => transform(p)).ToArray());
        }

        public new PolylineF Transform(PointArrayFTransformation transform)
        {
            return new PolylineF(transform((PointF[])m_points.Clone()));
        }

        public new PolylineF Simplify(float fToleranz)
        {
            // Always passes false, the same value the base method passes for PolylineF instances.
            return new PolylineF(GeometryKernel.Simplify(m_points, fToleranz, false));
        }

        /// <summary>
        /// Punkt beim Anteil fAnteil (0..1) der Gesamtlaenge.
        /// </summary>
        public PointF GetPointOnLine(float fAnteil)
        {
            // The fraction becomes a distance along the line. GetPointAtDistance clamps it, so
            // values below 0 give the first point and values above 1 give the last.
            return GetPointAtDistance(m_points, fAnteil * Length);
        }

        /// <summary>
        /// Punkt beim Anteil fAnteil der Laenge, um fAbstand senkrecht zur Linie (nach links) verschoben.
        /// </summary>
        public PointF GetPointBesideLine(float fAnteil, float fAbstand)
        {
            // The point and its segment are looked up at the same distance, then the point is
            // moved along that segment's unit normal. On (0,0),(10,0) with fAnteil 0.5 and
            // fAbstand 2 the result is (5,2).
            double dist = fAnteil * Length;
            PointF p = GetPointAtDistance(m_points, dist);
            LineF seg = GetSegmentAtDistance(m_points, dist);
            // With no segment (fewer than two points), the point is returned unshifted.
            return seg == null ? p : seg.Offset(p, fAbstand);
        }

        /// <summary>
        /// Kleinster Abstand des Punktes zum Linienzug.
        /// </summary>
        public override double GetDistanceTo(PointF pt)
        {
            double best = double.MaxValue;
            // Takes the minimum over consecutive segments only, with no closing edge and no
            // containment test, unlike the base method.
            for (int i = 1; i < m_points.Length; i++)
                best = Math.Min(best, new LineF(m_points[i - 1], m_points[i]).GetDistanceTo(pt));
            // A single point has no segment, so the plain point distance is used; no points at all
            // leave double.MaxValue.
            if (m_points.Length == 1) best = LineF.Distance(m_points[0], pt);
            return best;
        }

        public double Distance(PointF pt)
        {
            return GetDistanceTo(pt);
        }

        /// <summary>
        /// Vereinfacht den Linienzug (Douglas-Peucker).
        /// </summary>
        public static PolylineF Generalize(PolylineF p, float fToleranz)
        {
            // A null input yields null rather than throwing.
            return p == null ? null : p.Simplify(fToleranz);
        }

        public override object Clone()
        {
            return new PolylineF(this);
        }

        protected override PolygonF CreateSameType(PointF[] points)
        {
            return new PolylineF(points);
        }

        internal static PointF GetPointAtDistance(PointF[] pts, double dist)
        {
            if (pts.Length == 0) return PointF.Empty;
            // For (0,0),(10,0),(10,10) and dist 15, the first segment (length 10) is passed,
            // leaving 5. That is half of the second segment, giving (10,5).
            if (dist <= 0) return pts[0];
            for (int i = 1; i < pts.Length; i++)
            {
                double len = LineF.Distance(pts[i - 1], pts[i]);
                // The len > 0 check skips zero-length segments, so there is no division by zero.
                if (dist <= len && len > 0)
                {
                    double f = dist / len;
                    return new PointF((float)(pts[i - 1].X + f * (pts[i].X - pts[i - 1].X)), (float)(pts[i - 1].Y + f * (pts[i].Y - pts[i - 1].Y)));
                }
                dist -= len;
            }
            // Distances beyond the total length end at the last point.
            return pts[pts.Length - 1];
        }

        internal static LineF GetSegmentAtDistance(PointF[] pts, double dist)
        {
            // Fewer than two points have no segment.
            if (pts.Length < 2) return null;
            for (int i = 1; i < pts.Length; i++)
            {
                double len = LineF.Distance(pts[i - 1], pts[i]);
                // Because of <=, a distance exactly at a vertex yields the segment that ends
                // there.
                if (dist <= len) return new LineF(pts[i - 1], pts[i]);
                dist -= len;
            }
            // Past the total length, the last segment is returned.
            return new LineF(pts[pts.Length - 2], pts[pts.Length - 1]);
        }
    }

    /// <summary>
    /// Strecke zwischen zwei Punkten.
    /// </summary>
    [DebuggerDisplay("Start = {Start}, End = {End}")]
    public partial class LineF : IDisposable
    {
        /// <summary>
        /// Lage eines Punktes zur Geraden durch Start und Ende (in Blickrichtung Start -> Ende).
        /// </summary>
        public enum Side
        {
            OnLine = 0,
            Left = 1,
            Right = 2
        }

        private PointF m_start;
        private PointF m_end;

        public LineF() { }

        public LineF(PointF start, PointF end)
        {
            m_start = start;
            m_end = end;
        }

        public void Dispose()
        {
        }

        public PointF Start { get { return m_start; } set { m_start = value; } }
        public PointF End { get { return m_end; } set { m_end = value; } }

        /// <summary>
        /// A new array is built on each call, so changing it does not move the line.
        /// </summary>
        public PointF[] Points { get { return new PointF[] { m_start, m_end }; } }

        public double Length
        {
            get { return Distance(m_start, m_end); }
        }

        /// <summary>
        /// Mittelpunkt der Strecke.
        /// </summary>
        public PointF Center
        {
            get { return new PointF((m_start.X + m_end.X) / 2f, (m_start.Y + m_end.Y) / 2f); }
        }

        /// <summary>
        /// Winkel gegen die x-Achse im Bogenmass (-pi..pi), in Bildschirmkoordinaten (y nach unten).
        /// </summary>
        public double Angle
        {
            // From (0,0) to (0,1) this gives pi/2, pointing down on screen.
            get { return Math.Atan2((double)m_end.Y - m_start.Y, (double)m_end.X - m_start.X); }
        }

        /// <summary>
        /// Winkel gegen die x-Achse im Bogenmass, gegen den Uhrzeigersinn gezaehlt (y nach oben).
        /// </summary>
        public double AntiAngle
        {
            // y is negated, so the same segment gives -pi/2 here.
            get { return Math.Atan2(-((double)m_end.Y - m_start.Y), (double)m_end.X - m_start.X); }
        }

        /// <summary>
        /// Auf welcher Seite der Strecke liegt p?
        /// </summary>
        public Side PointOnLine(PointF p)
        {
            // SideOf returns the sign of the cross product of (End - Start) and (p - Start).
            int s = SideOf(m_start, m_end, p);
            // y nach unten: ein positives Kreuzprodukt liegt in Blickrichtung rechts.
            return s > 0 ? Side.Right : (s < 0 ? Side.Left : Side.OnLine);
        }

        public PointF GetPointBesideLine(float fAnteil, float fAbstand)
        {
            // fAnteil 0 gives Start and 1 gives End; other values are extrapolated along the line.
            PointF p = new PointF(m_start.X + fAnteil * (m_end.X - m_start.X), m_start.Y + fAnteil * (m_end.Y - m_start.Y));
            return Offset(p, fAbstand);
        }

        internal PointF Offset(PointF p, float fAbstand)
        {
            double len = Length;
            // A zero-length segment has no direction, so p is returned unmoved.
            if (len == 0) return p;
            // (nx, ny) is (dx, dy) turned a quarter turn and scaled to length 1, so fAbstand is
            // the actual shift distance; for (0,0) to (10,0) the normal is (0,1).
            double nx = -((double)m_end.Y - m_start.Y) / len, ny = ((double)m_end.X - m_start.X) / len;
            return new PointF((float)(p.X + nx * fAbstand), (float)(p.Y + ny * fAbstand));
        }

        /// <summary>
        /// Abstand des Punktes zur Strecke.
        /// </summary>
        public double GetDistanceTo(PointF pt)
        {
            double dx = (double)m_end.X - m_start.X, dy = (double)m_end.Y - m_start.Y;
            double l2 = dx * dx + dy * dy;
            // A degenerate segment is a single point, so the distance to Start is used.
            if (l2 == 0) return Distance(m_start, pt);
            // t is the projection of pt onto the segment, clamped to 0..1 so that points beyond an
            // end are measured to that end. For (0,0)-(10,0), pt (4,3) gives t = 0.4 and distance
            // 3. pt (15,3) gives t = 1.5, which is clamped to 1, and a distance of about 5.83 to
            // (10,0).
            double t = Math.Max(0, Math.Min(1, (((double)pt.X - m_start.X) * dx + ((double)pt.Y - m_start.Y) * dy) / l2));
            return Distance(new PointF((float)(m_start.X + t * dx), (float)(m_start.Y + t * dy)), pt);
        }

        public double Distance(PointF pt)
        {
            return GetDistanceTo(pt);
        }

        /// <summary>
        /// Liegt pt naeher als fToleranz an der Strecke?
        /// </summary>
        public bool PointNearLine(PointF pt, float fToleranz)
        {
            // The tolerance is inclusive.
            return GetDistanceTo(pt) <= fToleranz;
        }

        /// <summary>
        /// Schneiden sich die beiden Strecken?
        /// </summary>
        public bool Intersects(LineF other)
        {
            // A null segment never intersects.
            if (other == null) return false;
            int s1 = SideOf(m_start, m_end, other.m_start), s2 = SideOf(m_start, m_end, other.m_end);
            int s3 = SideOf(other.m_start, other.m_end, m_start), s4 = SideOf(other.m_start, other.m_end, m_end);
            // Each segment's ends lie on different sides of the other's line, or one end lies on
            // it, so the segments cross or touch.
            if (s1 != s2 && s3 != s4) return true;
            // The remaining cases are collinear. A point with side 0 is on the line, so
            // OnSegment's box check is enough to place it on the segment.
            if (s1 == 0 && OnSegment(m_start, m_end, other.m_start)) return true;
            if (s2 == 0 && OnSegment(m_start, m_end, other.m_end)) return true;
            if (s3 == 0 && OnSegment(other.m_start, other.m_end, m_start)) return true;
            if (s4 == 0 && OnSegment(other.m_start, other.m_end, m_end)) return true;
            return false;
        }

        internal static int SideOf(PointF a, PointF b, PointF p)
        {
            double c = ((double)b.X - a.X) * ((double)p.Y - a.Y) - ((double)b.Y - a.Y) * ((double)p.X - a.X);
            // Sign only, with no tolerance: 0 only for exactly collinear points.
            return c > 0 ? 1 : (c < 0 ? -1 : 0);
        }

        public static double Distance(PointF a, PointF b)
        {
            double dx = (double)b.X - a.X, dy = (double)b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static bool OnSegment(PointF a, PointF b, PointF p)
        {
            // Bounding-box check only; the callers use it just for points already known to be
            // collinear.
            return Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X) && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);
        }
    }
}
