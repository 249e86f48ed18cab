// Stand-in for the native geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is not in
// the source): polygon operations. Rings are PointF arrays; the boolean operations, buffers and validity
// repairs hand on to NetTopologySuite. Rings of a poly-polygon are read with the even-odd rule (a ring
// inside an odd number of other rings is a hole), as GDI fills a PolyPolygon.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Simplify;
using NtsPolygon = NetTopologySuite.Geometries.Polygon;

internal static unsafe partial class GeometryKernel
{
    private static readonly GeometryFactory s_factory = new GeometryFactory();

    #region Ringe <-> NTS
    internal static Geometry ToGeometry(PointF[][] rings)
    {
        var valid = rings.Where(r => r != null && r.Length >= 3).ToList();
        if (valid.Count == 0) return s_factory.CreatePolygon();
        // Each ring is made valid on its own, then the rings are combined with the even-odd rule (symmetric difference).
        Geometry result = null;
        foreach (var r in valid)
        {
            Geometry g = s_factory.CreatePolygon(ToRing(r));
            if (!g.IsValid) g = NetTopologySuite.Geometries.Utilities.GeometryFixer.Fix(g);
            result = result == null ? g : result.SymmetricDifference(g);
        }
        return result;
    }

    private static LinearRing ToRing(PointF[] r)
    {
        var coords = new List<Coordinate>(r.Length + 1);
        foreach (var p in r) coords.Add(new Coordinate(p.X, p.Y));
        if (!coords[0].Equals2D(coords[coords.Count - 1])) coords.Add(coords[0].Copy());
        while (coords.Count < 4) coords.Add(coords[0].Copy());
        return s_factory.CreateLinearRing(coords.ToArray());
    }

    internal static PointF[][] ToRings(Geometry g)
    {
        var result = new List<PointF[]>();
        if (g == null || g.IsEmpty) return result.ToArray();
        for (int i = 0; i < g.NumGeometries; i++)
        {
            if (g.GetGeometryN(i) is NtsPolygon p && !p.IsEmpty)
            {
                result.Add(FromRing(p.ExteriorRing));
                foreach (var hole in p.InteriorRings) result.Add(FromRing(hole));
            }
            else if (g.GetGeometryN(i) is GeometryCollection gc && !(gc is MultiPolygon))
            {
                result.AddRange(ToRings(gc));
            }
        }
        return result.ToArray();
    }

    private static PointF[] FromRing(LineString ring)
    {
        var c = ring.Coordinates;
        int n = c.Length > 1 && c[0].Equals2D(c[c.Length - 1]) ? c.Length - 1 : c.Length;
        var pts = new PointF[n];
        for (int i = 0; i < n; i++) pts[i] = new PointF((float)c[i].X, (float)c[i].Y);
        return pts;
    }

    private static Geometry RectGeometry(RectangleF r)
    {
        return s_factory.ToGeometry(new Envelope(r.Left, r.Right, r.Top, r.Bottom));
    }
    #endregion

    #region Mengenoperationen (CFPolyPolygon_unite / _intersect / _difference / _symmetricdifference)
    internal static PointF[][] CFPolyPolygon_unite(IEnumerable<PointF[][]> polys)
    {
        var geoms = polys.Where(p => p != null).Select(ToGeometry).Where(g => !g.IsEmpty).ToList();
        if (geoms.Count == 0) return new PointF[0][];
        return ToRings(CascadedPolygonUnion.Union(geoms));
    }

    internal static PointF[][] CFPolyPolygon_intersect(PointF[][] a, PointF[][] b)
    {
        return ToRings(ToGeometry(a).Intersection(ToGeometry(b)));
    }

    internal static PointF[][] CFPolyPolygon_intersect(PointF[][] a, RectangleF r)
    {
        if (r.Width <= 0 || r.Height <= 0) return new PointF[0][];
        return ToRings(ToGeometry(a).Intersection(RectGeometry(r)));
    }

    internal static PointF[][] CFPolyPolygon_difference(PointF[][] a, PointF[][] b)
    {
        return ToRings(ToGeometry(a).Difference(ToGeometry(b)));
    }

    internal static PointF[][] CFPolyPolygon_symmetricdifference(PointF[][] a, PointF[][] b)
    {
        return ToRings(ToGeometry(a).SymmetricDifference(ToGeometry(b)));
    }

    internal static bool CFPolyPolygon_intersectsWith(PointF[][] a, PointF[][] b)
    {
        return ToGeometry(a).Intersects(ToGeometry(b));
    }

    /// <summary>
    /// Validity repair: the rings as a valid area (self intersections resolved).
    /// </summary>
    internal static PointF[][] CFPolyPolygon_normalize(PointF[][] a)
    {
        return ToRings(ToGeometry(a));
    }

    internal static PointF[][] CFPolyPolygon_buffer(PointF[][] a, double distance)
    {
        return ToRings(ToGeometry(a).Buffer(distance));
    }

    internal static PointF[][] CFPolyline_buffer(PointF[] line, double distance)
    {
        if (line == null || line.Length == 0) return new PointF[0][];
        Geometry g = line.Length == 1
            ? (Geometry)s_factory.CreatePoint(new Coordinate(line[0].X, line[0].Y))
            : s_factory.CreateLineString(line.Select(p => new Coordinate(p.X, p.Y)).ToArray());
        return ToRings(g.Buffer(distance));
    }

    /// <summary>
    /// Point guaranteed to lie inside the area (NTS InteriorPoint).
    /// </summary>
    internal static PointF CFPolyPolygon_middlePoint(PointF[][] a)
    {
        var g = ToGeometry(a);
        if (g.IsEmpty) return PointF.Empty;
        var c = g.InteriorPoint.Coordinate;
        return new PointF((float)c.X, (float)c.Y);
    }

    internal static PointF[][] CFPolyPolygon_convexHull(PointF[][] a)
    {
        return ToRings(ToGeometry(a).ConvexHull());
    }

    internal static double CFPolyPolygon_distance(PointF[][] a, PointF pt)
    {
        return ToGeometry(a).Boundary.Distance(s_factory.CreatePoint(new Coordinate(pt.X, pt.Y)));
    }

    /// <summary>
    /// Splits the polyline at the border of the area and returns the parts inside it.
    /// </summary>
    internal static PointF[][] CFPolyPolygon_splitPolyline(PointF[][] area, PointF[] line)
    {
        return SplitPolyline(ToGeometry(area), line);
    }

    internal static PointF[][] SplitPolyline(Geometry area, PointF[] line)
    {
        if (line == null || line.Length < 2 || area.IsEmpty) return new PointF[0][];
        var ls = s_factory.CreateLineString(line.Select(p => new Coordinate(p.X, p.Y)).ToArray());
        var inside = area.Intersection(ls);
        var result = new List<PointF[]>();
        var merger = new NetTopologySuite.Operation.Linemerge.LineMerger();
        merger.Add(inside);
        foreach (LineString part in merger.GetMergedLineStrings())
            result.Add(part.Coordinates.Select(c => new PointF((float)c.X, (float)c.Y)).ToArray());
        return result.ToArray();
    }

    internal static Geometry PrepareSplitPolyline(PointF[][] area)
    {
        return ToGeometry(area);
    }
    #endregion

    #region Vereinfachung
    internal static PointF[] Simplify(PointF[] pts, float tolerance, bool closed)
    {
        if (pts == null || pts.Length < 3) return pts == null ? new PointF[0] : (PointF[])pts.Clone();
        var coords = pts.Select(p => new Coordinate(p.X, p.Y)).ToList();
        if (closed) coords.Add(coords[0].Copy());
        var simplified = DouglasPeuckerLineSimplifier.Simplify(coords.ToArray(), Math.Max(0, tolerance));
        int n = closed && simplified.Length > 1 && simplified[0].Equals2D(simplified[simplified.Length - 1]) ? simplified.Length - 1 : simplified.Length;
        var result = new PointF[n];
        for (int i = 0; i < n; i++) result[i] = new PointF((float)simplified[i].X, (float)simplified[i].Y);
        return result;
    }
    #endregion
}
