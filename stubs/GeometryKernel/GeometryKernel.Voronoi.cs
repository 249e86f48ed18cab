// Stand-in for the native geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is not in
// the source): the Delaunay triangulation / Voronoi diagram behind VoronoiCreatorF and the skeleton
// point of SpecialOps. The triangulation hands on to NetTopologySuite (DelaunayTriangulationBuilder).
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Triangulate.QuadEdge;

internal static unsafe partial class GeometryKernel
{
    /// <summary>
    /// Constructs the covered-area object of a VoronoiCreatorF in its 16-byte block (Module1.adt). The
    /// points live in the managed VoronoiCreatorF; the block holds nothing.
    /// </summary>
    internal static NativeCoveredArea* Std_adt(NativeCoveredArea* p0)
    {
        ((long*)p0)[0] = 0L;
        ((long*)p0)[1] = 0L;
        return p0;
    }

    /// <summary>One Delaunay edge between the sites A and B with the part of its Voronoi edge in the area.</summary>
    internal sealed class KVoronoiEdge
    {
        internal int A;
        internal int B;
        internal PointF V1;
        internal PointF V2;
        internal bool HasVoronoi;
        internal double Length;
    }

    /// <summary>
    /// Delaunay edges of the sites (a site standing twice counts once, the first index) with their Voronoi
    /// edges clipped to clip (empty: the sites' bounds grown by their size). Mode 0: all edges whose
    /// Voronoi edge reaches into the area; 1: the Euclidean minimum spanning tree; 2: the shortest-path
    /// tree from the site nearest to the centre of all sites (centralized spanning tree). With
    /// maintainOrientation V1 lies right and V2 left of the line A -> B (LineF.PointOnLine, y downwards).
    /// </summary>
    internal static List<KVoronoiEdge> CFVoronoiCreator_generate(PointF[] sites, RectangleF clip, int mode, bool maintainOrientation)
    {
        var result = new List<KVoronoiEdge>();
        var indexOf = new Dictionary<Coordinate, int>();
        var coords = new List<Coordinate>();
        for (int i = 0; i < sites.Length; i++)
        {
            var c = new Coordinate(sites[i].X, sites[i].Y);
            if (indexOf.ContainsKey(c)) continue;
            indexOf[c] = i;
            coords.Add(c);
        }
        if (coords.Count < 2) return result;

        var env = new Envelope();
        foreach (var c in coords) env.ExpandToInclude(c);
        bool bClip = clip.Width > 0f && clip.Height > 0f;
        Envelope area;
        if (bClip)
        {
            area = new Envelope(clip.Left, clip.Right, clip.Top, clip.Bottom);
        }
        else
        {
            double grow = Math.Max(Math.Max(env.Width, env.Height), 1.0);
            area = new Envelope(env);
            area.ExpandBy(grow);
        }
        var all = new Envelope(area);
        all.ExpandToInclude(env);
        double far = (all.Width + all.Height) * 4 + 1;

        var builder = new DelaunayTriangulationBuilder();
        builder.SetSites(coords);
        QuadEdgeSubdivision sub = builder.GetSubdivision();

        // Circumcentres and third vertices of the triangles on each edge.
        var faces = new Dictionary<long, List<KeyValuePair<Coordinate, Coordinate>>>();
        foreach (Vertex[] tri in sub.GetTriangleVertices(false))
        {
            Coordinate cc = Triangle.Circumcentre(tri[0].Coordinate, tri[1].Coordinate, tri[2].Coordinate);
            for (int k = 0; k < 3; k++)
            {
                Coordinate a = tri[k].Coordinate, b = tri[(k + 1) % 3].Coordinate, t = tri[(k + 2) % 3].Coordinate;
                long key = EdgeKey(indexOf[a], indexOf[b]);
                if (!faces.TryGetValue(key, out var l)) faces[key] = l = new List<KeyValuePair<Coordinate, Coordinate>>();
                l.Add(new KeyValuePair<Coordinate, Coordinate>(cc, t));
            }
        }

        var edges = new List<KVoronoiEdge>();
        var seen = new HashSet<long>();
        foreach (QuadEdge qe in sub.GetPrimaryEdges(false))
        {
            if (!indexOf.TryGetValue(qe.Orig.Coordinate, out int ia) || !indexOf.TryGetValue(qe.Dest.Coordinate, out int ib)) continue;
            long key = EdgeKey(ia, ib);
            if (!seen.Add(key)) continue;
            int a = Math.Min(ia, ib), b = Math.Max(ia, ib);
            Coordinate ca = new Coordinate(sites[a].X, sites[a].Y), cb = new Coordinate(sites[b].X, sites[b].Y);
            var e = new KVoronoiEdge { A = a, B = b, Length = ca.Distance(cb) };
            // Direction of the Voronoi edge: perpendicular to the Delaunay edge.
            double nx = -(cb.Y - ca.Y), ny = cb.X - ca.X;
            double nl = Math.Sqrt(nx * nx + ny * ny);
            nx /= nl; ny /= nl;
            faces.TryGetValue(key, out var f);
            Coordinate p, q;
            if (f != null && f.Count >= 2)
            {
                p = f[0].Key; q = f[1].Key;
            }
            else if (f != null && f.Count == 1)
            {
                // Hull edge: a ray from the circumcentre away from the triangle's third vertex.
                p = f[0].Key;
                Coordinate t = f[0].Value;
                double side = nx * (t.X - ca.X) + ny * (t.Y - ca.Y);
                double s = side > 0 ? -1 : 1;
                q = new Coordinate(p.X + s * nx * far, p.Y + s * ny * far);
            }
            else
            {
                // Collinear sites: the whole bisector.
                var m = new Coordinate((ca.X + cb.X) / 2, (ca.Y + cb.Y) / 2);
                p = new Coordinate(m.X - nx * far, m.Y - ny * far);
                q = new Coordinate(m.X + nx * far, m.Y + ny * far);
            }
            if (ClipSegment(ref p, ref q, area))
            {
                e.HasVoronoi = true;
                e.V1 = new PointF((float)p.X, (float)p.Y);
                e.V2 = new PointF((float)q.X, (float)q.Y);
                if (maintainOrientation && BriveVik.Geometry.LineF.SideOf(sites[a], sites[b], e.V1) < 0)
                {
                    PointF x = e.V1; e.V1 = e.V2; e.V2 = x;
                }
            }
            edges.Add(e);
        }

        if (mode == 1) return MinimumSpanningTree(edges, sites.Length);
        if (mode == 2) return ShortestPathTree(edges, sites, indexOf.Values.ToList());
        foreach (var e in edges)
            if (e.HasVoronoi || !bClip) result.Add(e);
        return result;
    }

    private static long EdgeKey(int a, int b)
    {
        return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
    }

    private static bool ClipSegment(ref Coordinate p, ref Coordinate q, Envelope r)
    {
        double t0 = 0, t1 = 1, dx = q.X - p.X, dy = q.Y - p.Y;
        if (!(ClipTest(-dx, p.X - r.MinX, ref t0, ref t1) && ClipTest(dx, r.MaxX - p.X, ref t0, ref t1)
            && ClipTest(-dy, p.Y - r.MinY, ref t0, ref t1) && ClipTest(dy, r.MaxY - p.Y, ref t0, ref t1)))
            return false;
        var np = new Coordinate(p.X + t0 * dx, p.Y + t0 * dy);
        var nq = new Coordinate(p.X + t1 * dx, p.Y + t1 * dy);
        p = np; q = nq;
        return true;
    }

    private static List<KVoronoiEdge> MinimumSpanningTree(List<KVoronoiEdge> edges, int n)
    {
        var parent = Enumerable.Range(0, n).ToArray();
        Func<int, int> find = null;
        find = x => parent[x] == x ? x : (parent[x] = find(parent[x]));
        var result = new List<KVoronoiEdge>();
        foreach (var e in edges.OrderBy(e => e.Length))
        {
            int ra = find(e.A), rb = find(e.B);
            if (ra == rb) continue;
            parent[ra] = rb;
            result.Add(e);
        }
        return result;
    }

    private static List<KVoronoiEdge> ShortestPathTree(List<KVoronoiEdge> edges, PointF[] sites, List<int> used)
    {
        var result = new List<KVoronoiEdge>();
        if (used.Count == 0) return result;
        double cx = used.Average(i => (double)sites[i].X), cy = used.Average(i => (double)sites[i].Y);
        int root = used.OrderBy(i => (sites[i].X - cx) * (sites[i].X - cx) + (sites[i].Y - cy) * (sites[i].Y - cy)).First();
        var adj = new Dictionary<int, List<KVoronoiEdge>>();
        foreach (var e in edges)
        {
            if (!adj.TryGetValue(e.A, out var la)) adj[e.A] = la = new List<KVoronoiEdge>();
            la.Add(e);
            if (!adj.TryGetValue(e.B, out var lb)) adj[e.B] = lb = new List<KVoronoiEdge>();
            lb.Add(e);
        }
        var dist = new Dictionary<int, double> { { root, 0 } };
        var via = new Dictionary<int, KVoronoiEdge>();
        var queue = new SortedSet<KeyValuePair<double, int>>(Comparer<KeyValuePair<double, int>>.Create((x, y) => x.Key != y.Key ? x.Key.CompareTo(y.Key) : x.Value.CompareTo(y.Value)));
        queue.Add(new KeyValuePair<double, int>(0, root));
        while (queue.Count > 0)
        {
            var cur = queue.Min;
            queue.Remove(cur);
            if (!adj.TryGetValue(cur.Value, out var list)) continue;
            foreach (var e in list)
            {
                int other = e.A == cur.Value ? e.B : e.A;
                double d = cur.Key + e.Length;
                if (dist.TryGetValue(other, out double old) && old <= d) continue;
                if (dist.ContainsKey(other)) queue.Remove(new KeyValuePair<double, int>(old, other));
                dist[other] = d;
                via[other] = e;
                queue.Add(new KeyValuePair<double, int>(d, other));
            }
        }
        result.AddRange(via.Values);
        return result;
    }

    /// <summary>
    /// Central point of an area (SpecialOps.GetSkeletonCentralPoint): the skeleton is approximated by the
    /// Voronoi edges of the border, divided into pieces of at most 1/nTeilung of its length (nTeilung
    /// &lt;= 0: 100), that lie inside the area; the result is the middle of the skeleton edge nearest to
    /// the centroid. Without skeleton the inner point of the area.
    /// </summary>
    internal static PointF SkeletonCentralPoint(PointF[][] rings, int nTeilung)
    {
        Geometry area = ToGeometry(rings);
        if (area.IsEmpty) return PointF.Empty;
        int n = nTeilung > 0 ? nTeilung : 100;
        double step = area.Boundary.Length / n;
        var pts = new List<PointF>();
        for (int i = 0; i < area.NumGeometries; i++)
        {
            if (!(area.GetGeometryN(i) is Polygon poly)) continue;
            foreach (LineString ring in new[] { poly.ExteriorRing }.Concat(poly.InteriorRings))
                pts.AddRange(Densify(ring.Coordinates, step));
        }
        Coordinate centroid = area.Centroid.Coordinate;
        var locator = new NetTopologySuite.Algorithm.Locate.IndexedPointInAreaLocator(area);
        double best = double.MaxValue;
        PointF bestPt = PointF.Empty;
        bool found = false;
        foreach (var e in CFVoronoiCreator_generate(pts.ToArray(), RectangleF.Empty, 0, false))
        {
            if (!e.HasVoronoi) continue;
            var a = new Coordinate(e.V1.X, e.V1.Y);
            var b = new Coordinate(e.V2.X, e.V2.Y);
            var m = new Coordinate((a.X + b.X) / 2, (a.Y + b.Y) / 2);
            if (locator.Locate(a) != Location.Interior || locator.Locate(b) != Location.Interior) continue;
            double d = m.Distance(centroid);
            if (d < best)
            {
                best = d;
                bestPt = new PointF((float)m.X, (float)m.Y);
                found = true;
            }
        }
        if (!found)
        {
            var c = area.InteriorPoint.Coordinate;
            return new PointF((float)c.X, (float)c.Y);
        }
        return bestPt;
    }

    /// <summary>
    /// Central point of lines (SpecialOps.GetSkeletonCentralPoint): the lines are divided into nTeilung
    /// pieces of equal length (nTeilung &lt;= 0: their own segments); the result is the middle of the
    /// piece nearest to the centroid of the lines.
    /// </summary>
    internal static PointF LinesCentralPoint(IEnumerable<PointF[]> lines, int nTeilung)
    {
        var valid = lines.Where(l => l != null && l.Length >= 2).ToList();
        if (valid.Count == 0)
        {
            var single = lines.FirstOrDefault(l => l != null && l.Length > 0);
            return single == null ? PointF.Empty : single[0];
        }
        var geom = s_factory.CreateMultiLineString(valid.Select(l => s_factory.CreateLineString(l.Select(p => new Coordinate(p.X, p.Y)).ToArray())).ToArray());
        Coordinate centroid = geom.Centroid.Coordinate;
        double total = geom.Length;
        double best = double.MaxValue;
        PointF bestPt = valid[0][0];
        foreach (var l in valid)
        {
            Coordinate[] c = nTeilung > 0 && total > 0
                ? Densify(l.Select(p => new Coordinate(p.X, p.Y)).ToArray(), total / nTeilung).Select(p => new Coordinate(p.X, p.Y)).ToArray()
                : l.Select(p => new Coordinate(p.X, p.Y)).ToArray();
            for (int i = 1; i < c.Length; i++)
            {
                var m = new Coordinate((c[i - 1].X + c[i].X) / 2, (c[i - 1].Y + c[i].Y) / 2);
                double d = m.Distance(centroid);
                if (d < best)
                {
                    best = d;
                    bestPt = new PointF((float)m.X, (float)m.Y);
                }
            }
        }
        return bestPt;
    }

    /// <summary>The points of the line with extra points so that no piece is longer than step (end point included).</summary>
    private static List<PointF> Densify(Coordinate[] c, double step)
    {
        var result = new List<PointF>();
        for (int i = 0; i < c.Length; i++)
        {
            if (i > 0 && step > 0)
            {
                double len = c[i - 1].Distance(c[i]);
                int parts = (int)Math.Ceiling(len / step);
                for (int k = 1; k < parts; k++)
                {
                    double f = (double)k / parts;
                    result.Add(new PointF((float)(c[i - 1].X + f * (c[i].X - c[i - 1].X)), (float)(c[i - 1].Y + f * (c[i].Y - c[i - 1].Y))));
                }
            }
            result.Add(new PointF((float)c[i].X, (float)c[i].Y));
        }
        return result;
    }
}
