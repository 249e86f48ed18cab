// Stand-in for the native geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is not in
// the source): the polygon splitter behind PolygonSplitterF (CFPolygonSplitter*: the borders between
// tagged areas, each with the area on its left and on its right) and the polyline concatenation behind
// PolylineFBuilder (CPolylineConcatenation*: lines joined at common end points). The noding of the
// borders hands on to NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using NetTopologySuite.Algorithm.Locate;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;
using NetTopologySuite.Operation.Union;

internal static unsafe partial class GeometryKernel
{
    #region CFPolygonSplitter
    /// <summary>Kernel object of a CFPolygonSplitter.</summary>
    internal sealed class KPolygonSplitter
    {
        internal readonly List<KeyValuePair<PointF[][], long>> Areas = new List<KeyValuePair<PointF[][], long>>();
        internal readonly List<KSplitResult> Results = new List<KSplitResult>();
    }

    /// <summary>One border: its points, the tag id left and right of it (0: no area).</summary>
    internal sealed class KSplitResult
    {
        internal PointF[] Points;
        internal long Left;
        internal long Right;
    }

    /// <summary>Constructs the splitter in the memory block (placement new).</summary>
    internal static CFPolygonSplitter* CFPolygonSplitter_construct(CFPolygonSplitter* p0, IFPolygonSplitterEvent* p1)
    {
        *(IntPtr*)p0 = GCHandle.ToIntPtr(GCHandle.Alloc(new KPolygonSplitter()));
        return p0;
    }

    /// <summary>Destructor; the memory block is freed by the caller.</summary>
    internal static void CFPolygonSplitter_destroy(CFPolygonSplitter* p0)
    {
        IntPtr h = *(IntPtr*)p0;
        if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
        *(IntPtr*)p0 = IntPtr.Zero;
    }

    internal static void CFPolygonSplitter_add(CFPolygonSplitter* p0, PointF[][] rings, long tagId)
    {
        KPolygonSplitter s = Target<KPolygonSplitter>(p0);
        s.Areas.Add(new KeyValuePair<PointF[][], long>(rings.Select(r => (PointF[])r.Clone()).ToArray(), tagId));
        s.Results.Clear();
    }

    internal static ulong CFPolygonSplitter_resultCount(CFPolygonSplitter* p0)
    {
        return (ulong)Target<KPolygonSplitter>(p0).Results.Count;
    }

    internal static KSplitResult CFPolygonSplitter_result(CFPolygonSplitter* p0, ulong n)
    {
        return Target<KPolygonSplitter>(p0).Results[checked((int)n)];
    }

    /// <summary>
    /// Splits the borders of all areas into the pieces between two neighbours: the borders are noded
    /// and dissolved, each piece gets the area on its left and on its right (tested just beside its
    /// longest segment; "right" as in LineF.PointOnLine, y downwards), and the pieces with the same
    /// neighbours are joined up to the points where three or more pieces meet.
    /// </summary>
    internal static void CFPolygonSplitter_split(CFPolygonSplitter* p0)
    {
        KPolygonSplitter s = Target<KPolygonSplitter>(p0);
        s.Results.Clear();

        var areas = new List<KeyValuePair<Geometry, long>>();
        var index = new STRtree<int>();
        foreach (var a in s.Areas)
        {
            Geometry g = ToGeometry(a.Key);
            if (g.IsEmpty) continue;
            index.Insert(g.EnvelopeInternal, areas.Count);
            areas.Add(new KeyValuePair<Geometry, long>(g, a.Value));
        }
        if (areas.Count == 0) return;
        index.Build();
        var locators = new IndexedPointInAreaLocator[areas.Count];

        Func<Coordinate, long> areaAt = c =>
        {
            var hits = index.Query(new Envelope(c));
            long best = 0;
            int bestIndex = int.MaxValue;
            foreach (int i in hits)
            {
                if (i >= bestIndex) continue;
                if (locators[i] == null) locators[i] = new IndexedPointInAreaLocator(areas[i].Key);
                if (locators[i].Locate(c) == Location.Interior) { best = areas[i].Value; bestIndex = i; }
            }
            return best;
        };

        // Noding: all borders together, overlapping pieces once.
        Geometry borders = UnaryUnionOp.Union(areas.Select(a => a.Key.Boundary).ToList());

        var pieces = new List<KSplitResult>();
        for (int i = 0; i < borders.NumGeometries; i++)
        {
            var ls = borders.GetGeometryN(i) as LineString;
            if (ls == null || ls.NumPoints < 2) continue;
            Coordinate[] c = ls.Coordinates;
            int longest = 0;
            double longestLen = -1;
            for (int k = 1; k < c.Length; k++)
            {
                double len = c[k - 1].Distance(c[k]);
                if (len > longestLen) { longestLen = len; longest = k; }
            }
            if (longestLen <= 0) continue;
            Coordinate a0 = c[longest - 1], a1 = c[longest];
            double dx = a1.X - a0.X, dy = a1.Y - a0.Y;
            double eps = Math.Max(longestLen * 1e-4, Math.Max(Math.Abs(a0.X), Math.Abs(a0.Y)) * 1e-12);
            double mx = (a0.X + a1.X) / 2, my = (a0.Y + a1.Y) / 2;
            double nx = -dy / longestLen * eps, ny = dx / longestLen * eps;
            long right = areaAt(new Coordinate(mx + nx, my + ny));
            long left = areaAt(new Coordinate(mx - nx, my - ny));
            if (left == right) continue;
            PointF[] pts = c.Select(x => new PointF((float)x.X, (float)x.Y)).ToArray();
            // Same orientation for all pieces with the same neighbours.
            if (left > right)
            {
                Array.Reverse(pts);
                long t = left; left = right; right = t;
            }
            pieces.Add(new KSplitResult { Points = pts, Left = left, Right = right });
        }

        s.Results.AddRange(JoinPieces(pieces));
    }

    /// <summary>Joins pieces with the same neighbours at points where only they two meet.</summary>
    private static List<KSplitResult> JoinPieces(List<KSplitResult> pieces)
    {
        var degree = new Dictionary<PointF, int>();
        foreach (var p in pieces)
        {
            PointF a = p.Points[0], b = p.Points[p.Points.Length - 1];
            degree[a] = (degree.TryGetValue(a, out int da) ? da : 0) + 1;
            degree[b] = (degree.TryGetValue(b, out int db) ? db : 0) + 1;
        }
        var result = new List<KSplitResult>();
        foreach (var group in pieces.GroupBy(p => new KeyValuePair<long, long>(p.Left, p.Right)))
        {
            var list = group.ToList();
            var byStart = new Dictionary<PointF, List<int>>();
            var inCount = new Dictionary<PointF, int>();
            for (int i = 0; i < list.Count; i++)
            {
                PointF a = list[i].Points[0], b = list[i].Points[list[i].Points.Length - 1];
                if (!byStart.TryGetValue(a, out var l)) byStart[a] = l = new List<int>();
                l.Add(i);
                inCount[b] = (inCount.TryGetValue(b, out int n) ? n : 0) + 1;
            }
            Func<PointF, bool> passThrough = pt =>
                degree[pt] == 2 && byStart.TryGetValue(pt, out var outs) && outs.Count == 1 && inCount.TryGetValue(pt, out int ins) && ins == 1;
            var used = new bool[list.Count];
            Action<int> walk = first =>
            {
                var pts = new List<PointF>(list[first].Points);
                used[first] = true;
                PointF start = pts[0];
                PointF end = pts[pts.Count - 1];
                while (!(end == start) && passThrough(end))
                {
                    int next = byStart[end][0];
                    if (used[next]) break;
                    used[next] = true;
                    pts.AddRange(list[next].Points.Skip(1));
                    end = pts[pts.Count - 1];
                }
                result.Add(new KSplitResult { Points = pts.ToArray(), Left = group.Key.Key, Right = group.Key.Value });
            };
            // Open chains first (they start where the chain cannot be passed through), then closed rings.
            for (int i = 0; i < list.Count; i++)
                if (!used[i] && !passThrough(list[i].Points[0])) walk(i);
            for (int i = 0; i < list.Count; i++)
                if (!used[i]) walk(i);
        }
        return result;
    }
    #endregion

    #region CPolylineConcatenation
    /// <summary>Kernel object of a CPolylineConcatenation.</summary>
    internal sealed class KConcatenation
    {
        internal readonly List<PointF[]> Lines = new List<PointF[]>();
        internal bool ForcePolygons;
        /// <summary>Per joined line: index of each inserted line and whether it was taken backwards.</summary>
        internal readonly List<List<KeyValuePair<int, bool>>> Chains = new List<List<KeyValuePair<int, bool>>>();
    }

    internal static CPolylineConcatenation* CPolylineConcatenation_new(int capacity)
    {
        var k = new KConcatenation();
        k.Lines.Capacity = Math.Max(0, capacity);
        return (CPolylineConcatenation*)AllocHandle(k, 8);
    }

    internal static void CPolylineConcatenation_delete(CPolylineConcatenation* p0)
    {
        FreeHandle(p0);
    }

    internal static KConcatenation Concatenation(CPolylineConcatenation* p0)
    {
        return Target<KConcatenation>(p0);
    }

    internal static void CPolylineConcatenation_add(CPolylineConcatenation* p0, PointF[] line)
    {
        Concatenation(p0).Lines.Add((PointF[])line.Clone());
    }

    /// <summary>
    /// Joins the lines at common end points. A chain goes on through a point as long as an unused
    /// line ends there; chains from points with an odd number of line ends come first (open lines),
    /// the rest are closed rings.
    /// </summary>
    internal static void CPolylineConcatenation_concatenate(CPolylineConcatenation* p0)
    {
        KConcatenation k = Concatenation(p0);
        k.Chains.Clear();
        var at = new Dictionary<PointF, List<int>>();
        for (int i = 0; i < k.Lines.Count; i++)
        {
            if (k.Lines[i].Length == 0) continue;
            PointF a = k.Lines[i][0], b = k.Lines[i][k.Lines[i].Length - 1];
            if (!at.TryGetValue(a, out var la)) at[a] = la = new List<int>();
            la.Add(i);
            if (!at.TryGetValue(b, out var lb)) at[b] = lb = new List<int>();
            lb.Add(i);
        }
        var used = new bool[k.Lines.Count];
        Action<int, bool> walk = (first, backwards) =>
        {
            var chain = new List<KeyValuePair<int, bool>>();
            int cur = first;
            bool rev = backwards;
            while (true)
            {
                used[cur] = true;
                chain.Add(new KeyValuePair<int, bool>(cur, rev));
                PointF[] l = k.Lines[cur];
                PointF end = rev ? l[0] : l[l.Length - 1];
                int next = -1;
                foreach (int j in at[end])
                    if (!used[j]) { next = j; break; }
                if (next < 0) break;
                PointF[] n = k.Lines[next];
                rev = !(n[0] == end);
                cur = next;
            }
            k.Chains.Add(chain);
        };
        foreach (var node in at)
        {
            if (node.Value.Count % 2 == 0) continue;
            foreach (int i in node.Value)
                if (!used[i]) walk(i, !(k.Lines[i][0] == node.Key));
        }
        for (int i = 0; i < k.Lines.Count; i++)
            if (!used[i] && k.Lines[i].Length > 0) walk(i, false);
    }

    /// <summary>The points of the joined line n; with ForcePolygons an open line is closed.</summary>
    internal static PointF[] CPolylineConcatenation_points(CPolylineConcatenation* p0, int n)
    {
        KConcatenation k = Concatenation(p0);
        var pts = new List<PointF>();
        foreach (var part in k.Chains[n])
        {
            PointF[] l = k.Lines[part.Key];
            IEnumerable<PointF> seq = part.Value ? Enumerable.Reverse(l) : l;
            foreach (PointF p in seq)
                if (pts.Count == 0 || !(pts[pts.Count - 1] == p)) pts.Add(p);
        }
        if (k.ForcePolygons && pts.Count > 2 && !(pts[0] == pts[pts.Count - 1])) pts.Add(pts[0]);
        return pts.ToArray();
    }
    #endregion
}
