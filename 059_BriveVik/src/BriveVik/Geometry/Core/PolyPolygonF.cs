/*
 * Holds an area as a list of rings read with the even-odd rule: a point is inside when it lies in
 * an odd number of rings, and a ring is a hole when its first point lies in an odd number of other
 * rings. Constructors and Add wrap each incoming ring's points in a new PolygonF. Boolean
 * operations, simplification, repair and distance queries pass the ring arrays to GeometryKernel
 * and build a new PolyPolygonF from the rings it returns. Two caches depend on the ring list, a
 * native CFPolyPolygon created on demand and the shell grouping, and every mutating method calls
 * Changed to drop both. Dispose or the finalizer frees the native structure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Flaeche aus mehreren Ringen (Aussenringe und Loecher, gerade-ungerade-Regel wie GDI-PolyPolygon).
    /// </summary>
    [DebuggerDisplay("PolygonCount = {PolygonCount}, TotalPointCount = {TotalPointCount}, Type = {GetType()}")]
    public partial class PolyPolygonF : ICloneable, IDisposable
    {
        #region Value-Felder
        /// <summary>
        /// The rings in insertion order; GetPolygon, IsHole and the shell order all index into this
        /// list.
        /// </summary>
        private readonly List<PolygonF> m_polygons = new List<PolygonF>();
        /// <summary>
        /// Native copy of the rings, created by GetCFPolyPolygon and freed by Destroy; null means
        /// there is none.
        /// </summary>
        private unsafe CFPolyPolygon* m_pNative;
        /// <summary>
        /// Shell grouping cache; it stays null until GetShells runs and is reset by Changed.
        /// </summary>
        private List<PolyPolygonF> m_shells;
        #endregion

        #region Konstruktoren
        public PolyPolygonF()
        {
        }

        public PolyPolygonF(PolygonF polygon)
        {
            // A null or empty polygon is skipped, so this yields an empty polypolygon with no
            // rings.
            if (polygon != null && !polygon.IsEmpty) m_polygons.Add(new PolygonF(polygon.Points));
        }

        public PolyPolygonF(IEnumerable<PolygonF> polygons)
        {
            if (polygons != null)
                foreach (PolygonF p in polygons)
                    if (p != null && !p.IsEmpty) m_polygons.Add(new PolygonF(p.Points));
        }

        /// <summary>
        /// The copy constructor goes through the enumerable constructor, so a null source gives an
        /// empty polypolygon and empty rings are dropped.
        /// </summary>
        public PolyPolygonF(PolyPolygonF pp) : this(pp == null ? null : pp.m_polygons)
        {
        }

        public PolyPolygonF(RectangleF rect)
        {
            m_polygons.Add(new PolygonF(rect));
        }

        public PolyPolygonF(PointF[] points) : this(new PolygonF(points))
        {
        }

        /// <summary>
        /// Aus einem Punkt-Array, das mcounts[i] Punkte je Ring hintereinander enthaelt.
        /// </summary>
        public PolyPolygonF(PointF[] points, int[] counts)
        {
            // Example: 7 points with counts {4, 3} give ring 0 from points 0 to 3 and ring 1 from
            // points 4 to 6.
            Attach(points, counts);
        }

        /// <summary>
        /// Aus den Figuren eines (abgeflachten) Grafikpfades.
        /// </summary>
        public PolyPolygonF(IGraphicsPath path)
        {
            if (path == null) throw new ArgumentNullException("path");
            IGraphicsPath flat = GraphicsPathConversion.GetFlattened(path);
            PointF[] pts = flat.PathPoints;
            byte[] types = flat.PathTypes;
            List<PointF> cur = new List<PointF>();
            for (int i = 0; i < pts.Length; i++)
            {
                // In GDI+ path types the low three bits give the point type, and 0 marks the start
                // of a figure, so each new figure closes the ring collected so far.
                if ((types[i] & 7) == 0 && cur.Count > 0)
                {
                    AddRing(cur);
                    cur = new List<PointF>();
                }
                cur.Add(pts[i]);
            }
            // The last figure has no following start point, so it is added after the loop; an
            // empty path adds nothing.
            AddRing(cur);
        }

        internal PolyPolygonF(PointF[][] rings)
        {
            foreach (PointF[] r in rings) AddRing(r);
        }

        private void AddRing(IList<PointF> ring)
        {
            // Empty rings never enter the list.
            if (ring.Count > 0) m_polygons.Add(new PolygonF(ring.ToArray()));
        }
        #endregion

        #region IDisposable-Implementierung
        ~PolyPolygonF()
        {
            // Frees the native structure if Dispose was not called.
            Destroy();
        }

        public void Dispose()
        {
            Destroy();
            // The native memory is already freed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        protected unsafe void Destroy()
        {
            // The null check makes Destroy safe to call repeatedly from Dispose, Changed and the
            // finalizer.
            if (m_pNative != null)
            {
                GeometryKernel.CFPolyPolygon_delete(m_pNative);
                m_pNative = null;
            }
        }

        private void Changed()
        {
            // Any change to the ring list makes the native copy and the shells stale; both are
            // rebuilt on the next access.
            Destroy();
            m_shells = null;
        }
        #endregion

        #region Interop-Accessor-Methoden
        /// <summary>
        /// Gibt ein Pointer auf die interne CF-Struktur zurück. Sie gilt, solange dieses Objekt lebt.
        /// </summary>
        public unsafe CFPolyPolygon* GetCFPolyPolygon()
        {
            // Built from the current rings on the first call and reused until Changed or Dispose
            // frees it.
            if (m_pNative == null)
                m_pNative = GeometryKernel.CFPolyPolygon_new(Rings);
            return m_pNative;
        }

        protected internal void CheckUnmanaged()
        {
        }

        internal PointF[][] Rings
        {
            // Builds a new outer array on each call, with one point array per ring.
            get { return m_polygons.Select(p => p.Points).ToArray(); }
        }
        #endregion

        #region Value-Accessors
        /// <summary>
        /// Liefert ein leeres PolyPolygon.
        /// </summary>
        public static PolyPolygonF Empty
        {
            get { return new PolyPolygonF(); }
        }

        public bool IsEmpty
        {
            // All is true for an empty list, so a polypolygon without rings counts as empty.
            get { return m_polygons.All(p => p.IsEmpty); }
        }

        public int PolygonCount
        {
            get { return m_polygons.Count; }
        }

        public PolygonF GetPolygon(int n)
        {
            return m_polygons[n];
        }

        public PolygonFCollection Polygons
        {
            get { return new PolygonFCollection(this); }
        }

        public RectangleF BoundingBox
        {
            // Covers the points of every ring, holes included.
            get { return PolygonF.GetBounds(TotalPoints); }
        }

        public int TotalPointCount
        {
            get { return m_polygons.Sum(p => p.PointCount); }
        }

        public PointF[] TotalPoints
        {
            get { return m_polygons.SelectMany(p => p.Points).ToArray(); }
        }

        public int[] TotalPointsCounts
        {
            get { return m_polygons.Select(p => p.PointCount).ToArray(); }
        }

        /// <summary>
        /// Flaeche: Aussenringe zaehlen positiv, Loecher negativ.
        /// </summary>
        public double Area
        {
            get
            {
                double a = 0;
                for (int i = 0; i < m_polygons.Count; i++)
                    a += IsHole(i) ? -m_polygons[i].Area : m_polygons[i].Area;
                // Example: an outer ring of area 100 with a hole of area 20 gives 100 - 20 = 80.
                return Math.Abs(a);
            }
        }

        /// <summary>
        /// Flaechenschwerpunkt.
        /// </summary>
        public PointF Centroid
        {
            get
            {
                double a = 0, x = 0, y = 0;
                for (int i = 0; i < m_polygons.Count; i++)
                {
                    // Each ring's centroid is weighted by its area, negated for holes, so holes
                    // pull the centroid away from themselves.
                    double pa = m_polygons[i].Area * (IsHole(i) ? -1 : 1);
                    PointF c = m_polygons[i].Centroid;
                    a += pa;
                    x += c.X * pa;
                    y += c.Y * pa;
                }
                // When the weights cancel out or there are no rings, it falls back to the first
                // ring's centroid or PointF.Empty.
                if (Math.Abs(a) < 1e-12)
                    return m_polygons.Count == 0 ? PointF.Empty : m_polygons[0].Centroid;
                return new PointF((float)(x / a), (float)(y / a));
            }
        }

        /// <summary>
        /// Ein Punkt, der sicher in der Flaeche liegt.
        /// </summary>
        public PointF InnerPoint
        {
            // Recomputed by the kernel on each access from the current rings.
            get { return GeometryKernel.CFPolyPolygon_middlePoint(Rings); }
        }

        /// <summary>
        /// Konvexe Huelle.
        /// </summary>
        public PolygonF ConvexHull
        {
            get { return new PolygonF(PolygonF.GetConvexHull(TotalPoints)); }
        }

        /// <summary>
        /// Der Ring mit der groessten Flaeche.
        /// </summary>
        public PolygonF BiggestPolygon
        {
            // Holes compete too; among equal areas the earlier ring wins because OrderByDescending
            // keeps the original order.
            get { return m_polygons.Count == 0 ? PolygonF.Empty : m_polygons.OrderByDescending(p => p.Area).First(); }
        }

        /// <summary>
        /// Ist der Ring n ein Loch (liegt er in einer ungeraden Zahl anderer Ringe)?
        /// </summary>
        public bool IsHole(int n)
        {
            PolygonF p = m_polygons[n];
            // A ring without points is never a hole.
            if (p.PointCount == 0) return false;
            PointF probe = p.Points[0];
            int c = 0;
            // Only the first point is tested against the other rings. Example: for nested rings A,
            // B and C, B's point lies in A (1, hole) and C's point lies in A and B (2, outer).
            for (int i = 0; i < m_polygons.Count; i++)
                if (i != n && m_polygons[i].Contains(probe)) c++;
            return (c % 2) == 1;
        }

        /// <summary>
        /// Die Aussenringe mit ihren Loechern, je ein PolyPolygonF.
        /// </summary>
        public IList<PolyPolygonF> Shells
        {
            get { return GetShells().AsReadOnly(); }
        }

        public int ShellCount
        {
            get { return GetShells().Count; }
        }

        public PolyPolygonF this[int index]
        {
            get { return GetShells()[index]; }
        }

        public PolyPolygonF get_Shells(int index)
        {
            return GetShells()[index];
        }

        private List<PolyPolygonF> GetShells()
        {
            // Returns the cached grouping until Changed resets it.
            if (m_shells != null) return m_shells;
            List<PolyPolygonF> shells = new List<PolyPolygonF>();
            List<int> holes = new List<int>();
            List<int> outer = new List<int>();
            for (int i = 0; i < m_polygons.Count; i++)
                (IsHole(i) ? holes : outer).Add(i);
            foreach (int o in outer)
            {
                // Shells are added in the same order as outer, so index s in the search below also
                // indexes shells.
                PolyPolygonF shell = new PolyPolygonF(m_polygons[o]);
                shells.Add(shell);
            }
            foreach (int h in holes)
            {
                PointF probe = m_polygons[h].Points[0];
                // The smallest outer ring that holds the hole owns it.
                int best = -1;
                double bestArea = double.MaxValue;
                for (int s = 0; s < outer.Count; s++)
                {
                    PolygonF o = m_polygons[outer[s]];
                    if (o.Contains(probe) && o.Area < bestArea) { best = s; bestArea = o.Area; }
                }
                // A hole that no outer ring contains (best stays -1) is left out of every shell.
                if (best >= 0) shells[best].m_polygons.Add(new PolygonF(m_polygons[h].Points));
            }
            m_shells = shells;
            return shells;
        }
        #endregion

        #region Funktions-Operatoren
        public virtual object Clone()
        {
            return new PolyPolygonF(this);
        }

        public PolyPolygonF CloneTyped()
        {
            return new PolyPolygonF(this);
        }

        public void Add(PolygonF polygon)
        {
            if (polygon == null) throw new ArgumentNullException("polygon");
            // Unlike the constructors, this throws on null and keeps empty rings.
            m_polygons.Add(new PolygonF(polygon.Points));
            Changed();
        }

        public void Add(PolyPolygonF pp)
        {
            if (pp == null) throw new ArgumentNullException("pp");
            foreach (PolygonF p in pp.m_polygons) m_polygons.Add(new PolygonF(p.Points));
            Changed();
        }

        /// <summary>
        /// Ersetzt die Ringe durch die aus points (counts[i] Punkte je Ring).
        /// </summary>
        public void Attach(PointF[] points, int[] counts)
        {
            // Validation runs before the existing rings are cleared.
            Module1.ValidateCounts(points, counts);
            m_polygons.Clear();
            int pos = 0;
            foreach (int c in counts)
            {
                PointF[] ring = new PointF[c];
                Array.Copy(points, pos, ring, 0, c);
                pos += c;
                m_polygons.Add(new PolygonF(ring));
            }
            Changed();
        }

        public void Attach(PointF[] points)
        {
            Attach(points, new int[] { points.Length });
        }

        /// <summary>
        /// Liegt der Punkt in der Flaeche (gerade-ungerade-Regel)?
        /// </summary>
        public bool Contains(PointF pt)
        {
            bool inside = false;
            foreach (PolygonF p in m_polygons)
                if (p.Contains(pt)) inside = !inside;
            return inside;
        }

        public bool Contains(float x, float y)
        {
            return Contains(new PointF(x, y));
        }

        /// <summary>
        /// Liegt pp ganz in dieser Flaeche?
        /// </summary>
        public bool Contains(PolyPolygonF pp)
        {
            if (pp == null || pp.IsEmpty) return false;
            // pp lies inside this area when pp minus this area leaves no rings.
            return GeometryKernel.CFPolyPolygon_difference(pp.Rings, Rings).Length == 0;
        }

        /// <summary>
        /// Beruehren oder ueberlappen sich die beiden Flaechen?
        /// </summary>
        public bool Touches(PolyPolygonF pp)
        {
            if (pp == null || pp.IsEmpty || IsEmpty) return false;
            // Cheap box rejection; TouchesBounds also accepts boxes that only share an edge, so
            // those still reach the kernel test.
            if (!BoundingBox.IntersectsWith(pp.BoundingBox) && !TouchesBounds(BoundingBox, pp.BoundingBox)) return false;
            return GeometryKernel.CFPolyPolygon_intersectsWith(Rings, pp.Rings);
        }

        private static bool TouchesBounds(RectangleF a, RectangleF b)
        {
            // Inclusive comparisons, so boxes that meet at an edge or corner count as touching.
            return a.Left <= b.Right && b.Left <= a.Right && a.Top <= b.Bottom && b.Top <= a.Bottom;
        }

        /// <summary>
        /// Abstand des Punktes zum Rand.
        /// </summary>
        public double GetDistanceToBorder(PointF pt)
        {
            return GeometryKernel.CFPolyPolygon_distance(Rings, pt);
        }

        public PolyPolygonF Transform(Matrix m)
        {
            // Returns a new polypolygon and leaves this one unchanged.
            return new PolyPolygonF(m_polygons.Select(p => PolygonF.TransformPoints(p.Points, m)).ToArray());
        }

        public PolyPolygonF Transform(PointFTransformation transform)
        {
            return new PolyPolygonF(m_polygons.Select(p => p.Points.Select(x => transform(x)).ToArray()).ToArray());
        }

        public PolyPolygonF Transform(PointArrayFTransformation transform)
        {
            // The array transform receives a copy of each ring, so it may change the array in
            // place without touching this object.
            return new PolyPolygonF(m_polygons.Select(p => transform((PointF[])p.Points.Clone())).ToArray());
        }

        public static PolyPolygonF Transform(PolyPolygonF pp, Matrix m)
        {
            return pp == null ? null : pp.Transform(m);
        }

        public static PolyPolygonF Transform(PolyPolygonF pp, PointFTransformation transform)
        {
            return pp == null ? null : pp.Transform(transform);
        }

        public static PolyPolygonF Transform(PolyPolygonF pp, PointArrayFTransformation transform)
        {
            return pp == null ? null : pp.Transform(transform);
        }

        /// <summary>
        /// Liefert ein PolyPolygonF, in dem doppelte und überflüssige Punkte entfernt sind.
        /// </summary>
        public PolyPolygonF Simplify(float fToleranz)
        {
            // Rings that fall below three points after simplifying are dropped.
            return new PolyPolygonF(m_polygons.Select(p => GeometryKernel.Simplify(p.Points, fToleranz, true)).Where(r => r.Length >= 3).ToArray());
        }

        /// <summary>
        /// Liefert eine gueltige Flaeche (Selbstueberschneidungen aufgeloest).
        /// </summary>
        public PolyPolygonF Fix()
        {
            return new PolyPolygonF(GeometryKernel.CFPolyPolygon_normalize(Rings));
        }

        /// <summary>
        /// Entfernt Ringe ohne Flaeche.
        /// </summary>
        public void RemoveEmptyAreaPolygons()
        {
            // Drops rings with fewer than three points or an area of exactly 0, then invalidates
            // the caches.
            m_polygons.RemoveAll(p => p.PointCount < 3 || p.Area == 0);
            Changed();
        }

        /// <summary>
        /// Ermittelt einen Pfad für dieses PolyPolygon (jeder Ring eine geschlossene Figur, FillMode.Alternate).
        /// </summary>
        public IGraphicsPath GetPath(IDrawingFactory fact)
        {
            // Alternate fill applies the even-odd rule used by Contains; rings with fewer than two
            // points are skipped.
            IGraphicsPath path = fact.CreateGraphicsPath(FillMode.Alternate);
            foreach (PolygonF p in m_polygons)
                if (p.PointCount >= 2) path.AddPolygon(p.Points);
            return path;
        }

        public SplitPolylinePreparation GetSplitPolylinePreparation()
        {
            // The preparation keeps this polypolygon and the kernel-prepared geometry, so repeated
            // SplitPolyline calls reuse the same preparation.
            SplitPolylinePreparation prep = new SplitPolylinePreparation();
            prep.m_polygonRef = this;
            prep.m_geometry = GeometryKernel.PrepareSplitPolyline(Rings);
            return prep;
        }

        public string Dump(bool withCoordinates)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("PolyPolygonF PolygonCount={0}\n", PolygonCount);
            foreach (PolygonF p in m_polygons) sb.Append(p.Dump(withCoordinates)).Append("\n");
            return sb.ToString();
        }

        public override string ToString()
        {
            return string.Format("PolyPolygonF Polygone: {0} Bounds: {1}", PolygonCount, BoundingBox);
        }
        #endregion

        #region Statische Operationen
        public static PolyPolygonF Intersection(PolyPolygonF pp, RectangleF rect)
        {
            if (pp == null) return null;
            return new PolyPolygonF(GeometryKernel.CFPolyPolygon_intersect(pp.Rings, rect));
        }

        public static PolyPolygonF Intersection(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            // A null operand gives an empty result here, whereas the rectangle overload returns
            // null.
            if (pp1 == null || pp2 == null) return Empty;
            return new PolyPolygonF(GeometryKernel.CFPolyPolygon_intersect(pp1.Rings, pp2.Rings));
        }

        public static PolyPolygonF Union(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            return Union(new PolyPolygonF[] { pp1, pp2 });
        }

        public static PolyPolygonF Union(PolyPolygonF[] pps)
        {
            // Null entries are skipped, so Union(a, null) unites a alone.
            return new PolyPolygonF(GeometryKernel.CFPolyPolygon_unite(pps.Where(p => p != null).Select(p => p.Rings)));
        }

        /// <summary>
        /// Vereinigung von Flaechen, die sich an gemeinsamen Kanten beruehren (Maschen).
        /// </summary>
        public static PolyPolygonF MeshUnion(PolyPolygonF[] pps)
        {
            return Union(pps);
        }

        /// <summary>
        /// pp1 ohne pp2.
        /// </summary>
        public static PolyPolygonF Without(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            if (pp1 == null) return null;
            // With nothing to subtract, a copy of pp1 is returned.
            if (pp2 == null) return new PolyPolygonF(pp1);
            return new PolyPolygonF(GeometryKernel.CFPolyPolygon_difference(pp1.Rings, pp2.Rings));
        }

        /// <summary>
        /// Schnelles Abschneiden am Rechteck; liegt die Flaeche ganz im Rechteck, wird sie unveraendert geliefert.
        /// </summary>
        public static PolyPolygonF ClipQuick(PolyPolygonF pp, RectangleF rect)
        {
            if (pp == null) return null;
            // When the area lies fully inside the rectangle, the same instance is returned, not a
            // copy.
            if (rect.Contains(pp.BoundingBox)) return pp;
            return Intersection(pp, rect);
        }

        /// <summary>
        /// Vereinfacht die Ringe mit der Toleranz fToleranz (Douglas-Peucker).
        /// </summary>
        public static PolyPolygonF Generalize(PolyPolygonF pp, float fToleranz)
        {
            return pp == null ? null : pp.Simplify(fToleranz);
        }

        /// <summary>
        /// Sehen beide Flaechen gleich aus (gleiche Punktmengen, unabhaengig von Reihenfolge und Aufteilung)?
        /// </summary>
        public static bool EqualsVisually(PolyPolygonF p1, PolyPolygonF p2)
        {
            return PolyPolygonFCongruentEqualityComparer.Instance.Equals(p1, p2);
        }

        /// <summary>
        /// Liefert die Teile der Linie, die in der Flaeche liegen.
        /// </summary>
        public static IEnumerable<PolylineF> SplitPolyline(PolyPolygonF clip, PolylineF polyline)
        {
            if (clip == null || polyline == null) return new PolylineF[0];
            return GeometryKernel.CFPolyPolygon_splitPolyline(clip.Rings, polyline.Points).Select(p => new PolylineF(p)).ToArray();
        }

        public static IEnumerable<PolylineF> SplitPolyline(SplitPolylinePreparation prep, PolylineF polyline)
        {
            if (prep == null || polyline == null) return new PolylineF[0];
            return GeometryKernel.SplitPolyline(prep.m_geometry, polyline.Points).Select(p => new PolylineF(p)).ToArray();
        }

        public static void ReleaseSplitPolylinePreparation(SplitPolylinePreparation prep)
        {
            if (prep != null)
            {
                // Drops both references so the prepared geometry and the source area are no longer
                // held.
                prep.m_geometry = null;
                prep.m_polygonRef = null;
            }
        }

        /// <summary>
        /// Aussenringe gegen den Uhrzeigersinn, Loecher im Uhrzeigersinn (OGC/ISO, y nach oben).
        /// </summary>
        public static PolyPolygonF GetWithOgcIsoRotationDirection(PolyPolygonF pp)
        {
            if (pp == null) return null;
            PolyPolygonF result = new PolyPolygonF();
            for (int i = 0; i < pp.m_polygons.Count; i++)
            {
                PolygonF p = pp.m_polygons[i];
                // y nach oben: positive Gauss-Flaeche ist gegen den Uhrzeigersinn.
                bool ccw = PolygonF.SignedArea(p.Points) > 0;
                // Hole status is taken from the input's ring nesting, not from the ring's current
                // orientation.
                bool hole = pp.IsHole(i);
                PointF[] pts = (PointF[])p.Points.Clone();
                // Outer rings must end up counterclockwise and holes clockwise, so a ring is
                // reversed when its orientation equals its hole flag (a counterclockwise hole or a
                // clockwise outer ring).
                if (ccw == hole) Array.Reverse(pts);
                result.m_polygons.Add(new PolygonF(pts));
            }
            return result;
        }

        public static PolyPolygonF operator |(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            // The operators forward to Union, Intersection and Without and keep those methods'
            // null handling.
            return Union(pp1, pp2);
        }

        public static PolyPolygonF operator &(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            return Intersection(pp1, pp2);
        }

        public static PolyPolygonF operator -(PolyPolygonF pp1, PolyPolygonF pp2)
        {
            return Without(pp1, pp2);
        }
        #endregion
    }
}
