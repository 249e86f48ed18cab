// Stand-in for the native geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is not in
// the source): the kernel objects behind CFPolygon*/CFPolyline*/CFPolyPolyline*. Each native block holds
// in its first eight bytes a GCHandle to the stand-in's object (see 059_BriveVik/src/Native/NativeTypes.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Drawing;

internal static unsafe partial class GeometryKernel
{
    /// <summary>Ring or open line of the kernel.</summary>
    internal sealed class KPolygon
    {
        internal PointF[] Points;
        internal bool Open;
    }

    /// <summary>Poly-polyline of the kernel; each line has its own native block, owned by the parent.</summary>
    internal sealed class KPolyPolyline
    {
        internal readonly List<IntPtr> Lines = new List<IntPtr>();
        internal IntPtr TotalPointsBuffer;
    }

    #region Handle-Verwaltung
    internal static void* AllocHandle(object target, int size)
    {
        IntPtr block = Marshal.AllocHGlobal(Math.Max(size, IntPtr.Size));
        *(IntPtr*)block = GCHandle.ToIntPtr(GCHandle.Alloc(target));
        return (void*)block;
    }

    internal static T Target<T>(void* block) where T : class
    {
        if (block == null) throw new ArgumentNullException("block");
        return (T)GCHandle.FromIntPtr(*(IntPtr*)block).Target;
    }

    internal static void FreeHandle(void* block)
    {
        if (block == null) return;
        IntPtr h = *(IntPtr*)block;
        if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
        Marshal.FreeHGlobal((IntPtr)block);
    }
    #endregion

    #region CFPolygon / CFPolyline
    internal static CFPolygon* CFPolygon_new(PointF[] points, bool open)
    {
        return (CFPolygon*)AllocHandle(new KPolygon { Points = (PointF[])points.Clone(), Open = open }, 8);
    }

    internal static void CFPolygon_delete(CFPolygon* p)
    {
        FreeHandle(p);
    }

    internal static PointF[] GetPoints(CFPolygon* p)
    {
        return (PointF[])Target<KPolygon>(p).Points.Clone();
    }

    /// <summary>new[] of CFPoint (Module1.CreateCFPointArray).</summary>
    internal static CFPoint* CreateCFPointArray(int p0)
    {
        return (CFPoint*)Marshal.AllocHGlobal(Math.Max(1, p0) * sizeof(CFPoint));
    }

    /// <summary>delete[] of CFPoint (Module1.DeleteCFPointArray).</summary>
    internal static void DeleteCFPointArray(CFPoint* p0)
    {
        if (p0 != null) Marshal.FreeHGlobal((IntPtr)p0);
    }

    /// <summary>operator new (Module1.@new).</summary>
    internal static void* @new(ulong p0)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(p0, 8UL));
    }

    /// <summary>malloc of the int-array conversion (Module1.xy).</summary>
    internal static void* xy(ulong p0)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(p0, 8UL));
    }

    /// <summary>operator delete (Module1.delete).</summary>
    internal static void delete(void* p0, ulong p1)
    {
        if (p0 != null) Marshal.FreeHGlobal((IntPtr)p0);
    }

    internal static void* memmove(void* p0, void* p1, ulong p2)
    {
        Buffer.MemoryCopy(p1, p0, (long)p2, (long)p2);
        return p0;
    }

    private static bool s_parallel;

    internal static void SetElleMexUseParallelComputing(bool p0)
    {
        s_parallel = p0;
    }

    internal static bool GetElleMexUseParallelComputing()
    {
        return s_parallel;
    }
    #endregion

    #region CFPolyPolyline (Module1.acb..acv)
    internal static CFPolyPolyline* CFPolyPolyline_new()
    {
        return (CFPolyPolyline*)AllocHandle(new KPolyPolyline(), 8);
    }

    internal static void CFPolyPolyline_delete(CFPolyPolyline* p)
    {
        if (p == null) return;
        CFPolyPolyline_clear(p);
        FreeHandle(p);
    }

    internal static KPolyPolyline PP(CFPolyPolyline* p)
    {
        return Target<KPolyPolyline>(p);
    }

    internal static List<PointF[]> Lines(CFPolyPolyline* p)
    {
        var result = new List<PointF[]>();
        foreach (IntPtr line in PP(p).Lines) result.Add(Target<KPolygon>((void*)line).Points);
        return result;
    }

    /// <summary>Adds a copy of the line (Module1.acq).</summary>
    internal static void CFPolyPolyline_addPolyLine(CFPolyPolyline* p0, CFPolyline* p1)
    {
        KPolyPolyline pp = PP(p0);
        pp.Lines.Add((IntPtr)CFPolygon_new(Target<KPolygon>(p1).Points, true));
        FreeTotalPoints(pp);
    }

    internal static void CFPolyPolyline_addPoints(CFPolyPolyline* p0, PointF[] points)
    {
        KPolyPolyline pp = PP(p0);
        pp.Lines.Add((IntPtr)CFPolygon_new(points, true));
        FreeTotalPoints(pp);
    }

    /// <summary>Removes all lines (Module1.acr).</summary>
    internal static void CFPolyPolyline_clear(CFPolyPolyline* p0)
    {
        KPolyPolyline pp = PP(p0);
        foreach (IntPtr line in pp.Lines) FreeHandle((void*)line);
        pp.Lines.Clear();
        FreeTotalPoints(pp);
    }

    private static void FreeTotalPoints(KPolyPolyline pp)
    {
        if (pp.TotalPointsBuffer != IntPtr.Zero) Marshal.FreeHGlobal(pp.TotalPointsBuffer);
        pp.TotalPointsBuffer = IntPtr.Zero;
    }

    /// <summary>Total length of all lines (Module1.acp).</summary>
    internal static double CFPolyPolyline_length(CFPolyPolyline* p0)
    {
        return Lines(p0).Sum(l => LineLength(l));
    }

    /// <summary>
    /// Angle (degrees) of the segment at the share fAnteil (0..1) of the total length (Module1.acj);
    /// double.MaxValue when there is none.
    /// </summary>
    internal static double CFPolyPolyline_getLength(CFPolyPolyline* p0, float p1)
    {
        double total = CFPolyPolyline_length(p0);
        double dist = Math.Max(0, Math.Min(1, p1)) * total;
        foreach (PointF[] l in Lines(p0))
        {
            for (int i = 1; i < l.Length; i++)
            {
                double len = Dist(l[i - 1], l[i]);
                if (dist <= len && len > 0)
                    return Math.Atan2((double)l[i].Y - l[i - 1].Y, (double)l[i].X - l[i - 1].X) * 180.0 / Math.PI;
                dist -= len;
            }
        }
        return double.MaxValue;
    }

    /// <summary>Fills p0 with the simplified lines of p1 (Module1.acg).</summary>
    internal static void CFPolyPolyline_resample(CFPolyPolyline* p0, CFPolyPolyline* p1, float p2)
    {
        foreach (PointF[] l in Lines(p1).ToList()) CFPolyPolyline_addPoints(p0, Simplify(l, p2, false));
    }

    /// <summary>The n-th line; the pointer is owned by the poly-polyline (Module1.acf).</summary>
    internal static CFPolyline* CFPolyPolyline_violatePrimaryPolyline(CFPolyPolyline* p0, ulong p1)
    {
        return (CFPolyline*)PP(p0).Lines[checked((int)p1)];
    }

    /// <summary>The longest line, or null (Module1.acb).</summary>
    internal static CFPolyline* CFPolyPolyline_violatePrimaryPolyline(CFPolyPolyline* p0)
    {
        KPolyPolyline pp = PP(p0);
        IntPtr best = IntPtr.Zero;
        double bestLen = -1;
        foreach (IntPtr line in pp.Lines)
        {
            double len = LineLength(Target<KPolygon>((void*)line).Points);
            if (len > bestLen) { bestLen = len; best = line; }
        }
        return (CFPolyline*)best;
    }

    /// <summary>Number of lines (Module1.aco).</summary>
    internal static ulong CFPolyPolyline_getLinien(CFPolyPolyline* p0)
    {
        return (ulong)PP(p0).Lines.Count;
    }

    /// <summary>Number of points of all lines (Module1.ace).</summary>
    internal static ulong PolyPolyLine_getLineCount(CFPolyPolyline* p0)
    {
        return (ulong)Lines(p0).Sum(l => l.Length);
    }

    /// <summary>All points of all lines in one buffer owned by the poly-polyline (Module1.acd).</summary>
    internal static float* CFPolyPolyline_getFirstStrokeDistances(CFPolyPolyline* p0)
    {
        KPolyPolyline pp = PP(p0);
        FreeTotalPoints(pp);
        PointF[] all = Lines(p0).SelectMany(l => l).ToArray();
        pp.TotalPointsBuffer = Marshal.AllocHGlobal(Math.Max(1, all.Length) * sizeof(CFPoint));
        CFPoint* dst = (CFPoint*)pp.TotalPointsBuffer;
        for (int i = 0; i < all.Length; i++) { dst[i].x = all[i].X; dst[i].y = all[i].Y; }
        return (float*)dst;
    }

    /// <summary>Does the poly-polyline touch or cross the area (Module1.aby)?</summary>
    internal static bool CFPolyPolyline_copyFrom(CFPolyPolyline* p0, CFPolyPolygon* p1)
    {
        var area = ToGeometry(CFPolyPolygon_rings(p1));
        return Lines(p0).Any(l => l.Length >= 2 && area.Intersects(LineGeometry(l)));
    }

    /// <summary>Do the two poly-polylines touch or cross (Module1.abz)?</summary>
    internal static bool _vectorcall_zstd_Cmemmove(CFPolyPolyline* p0, CFPolyPolyline* p1)
    {
        var others = Lines(p1).Where(l => l.Length >= 2).Select(LineGeometry).ToList();
        return Lines(p0).Where(l => l.Length >= 2).Select(LineGeometry).Any(a => others.Any(b => a.Intersects(b)));
    }

    /// <summary>Number of points of each line.</summary>
    internal static int[] CFPolyPolyline_counts(CFPolyPolyline* p0)
    {
        return Lines(p0).Select(l => l.Length).ToArray();
    }

    /// <summary>
    /// Union of line sets: the lines are noded and overlapping pieces dissolved (a border shared by two
    /// outlines stays once), then joined into lines as long as possible.
    /// </summary>
    internal static List<PointF[]> CFPolyPolyline_unite(IEnumerable<PointF[]> lines)
    {
        var geoms = lines.Where(l => l != null && l.Length >= 2).Select(LineGeometry).Cast<NetTopologySuite.Geometries.Geometry>().ToList();
        var result = new List<PointF[]>();
        if (geoms.Count == 0) return result;
        var union = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(geoms);
        var merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
        merger.Add(union);
        foreach (NetTopologySuite.Geometries.LineString part in merger.GetMergedLineStrings())
            result.Add(part.Coordinates.Select(c => new PointF((float)c.X, (float)c.Y)).ToArray());
        return result;
    }

    /// <summary>
    /// The pieces of the line that lie in the rectangle (Liang-Barsky per segment, consecutive segments
    /// joined).
    /// </summary>
    internal static List<PointF[]> ClipPolyline(PointF[] line, RectangleF clip)
    {
        var result = new List<PointF[]>();
        List<PointF> cur = null;
        for (int i = 1; i < line.Length; i++)
        {
            PointF a = line[i - 1], b = line[i];
            double t0 = 0, t1 = 1;
            double dx = (double)b.X - a.X, dy = (double)b.Y - a.Y;
            bool inside = ClipTest(-dx, (double)a.X - clip.Left, ref t0, ref t1)
                && ClipTest(dx, (double)clip.Right - a.X, ref t0, ref t1)
                && ClipTest(-dy, (double)a.Y - clip.Top, ref t0, ref t1)
                && ClipTest(dy, (double)clip.Bottom - a.Y, ref t0, ref t1);
            if (!inside)
            {
                if (cur != null) { result.Add(cur.ToArray()); cur = null; }
                continue;
            }
            PointF p = t0 == 0 ? a : new PointF((float)(a.X + t0 * dx), (float)(a.Y + t0 * dy));
            PointF q = t1 == 1 ? b : new PointF((float)(a.X + t1 * dx), (float)(a.Y + t1 * dy));
            if (cur == null) { cur = new List<PointF>(); cur.Add(p); }
            cur.Add(q);
            // The segment leaves the rectangle: the piece ends here.
            if (t1 < 1) { result.Add(cur.ToArray()); cur = null; }
        }
        if (cur != null) result.Add(cur.ToArray());
        return result;
    }

    private static bool ClipTest(double p, double q, ref double t0, ref double t1)
    {
        if (p == 0) return q >= 0;
        double r = q / p;
        if (p < 0)
        {
            if (r > t1) return false;
            if (r > t0) t0 = r;
        }
        else
        {
            if (r < t0) return false;
            if (r < t1) t1 = r;
        }
        return true;
    }

    private static NetTopologySuite.Geometries.Geometry LineGeometry(PointF[] l)
    {
        return s_factory.CreateLineString(l.Select(p => new NetTopologySuite.Geometries.Coordinate(p.X, p.Y)).ToArray());
    }

    private static double LineLength(PointF[] l)
    {
        double len = 0;
        for (int i = 1; i < l.Length; i++) len += Dist(l[i - 1], l[i]);
        return len;
    }

    private static double Dist(PointF a, PointF b)
    {
        double dx = (double)b.X - a.X, dy = (double)b.Y - a.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }
    #endregion

    #region CFPolyPolygon
    /// <summary>Kernel object of a CFPolyPolygon: its rings.</summary>
    internal sealed class KPolyPolygon
    {
        internal PointF[][] Rings;
    }

    internal static CFPolyPolygon* CFPolyPolygon_new(PointF[][] rings)
    {
        return (CFPolyPolygon*)AllocHandle(new KPolyPolygon { Rings = rings.Select(r => (PointF[])r.Clone()).ToArray() }, 8);
    }

    internal static void CFPolyPolygon_delete(CFPolyPolygon* p)
    {
        FreeHandle(p);
    }

    internal static PointF[][] CFPolyPolygon_rings(CFPolyPolygon* p)
    {
        return Target<KPolyPolygon>(p).Rings;
    }
    #endregion
}
