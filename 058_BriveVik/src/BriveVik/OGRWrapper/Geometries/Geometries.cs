/*
 * Wraps native OGR geometries in managed classes. The abstract Geometry base holds raw pointers to
 * a native geometry and, optionally, to a handle for its feature. Subclasses for line strings,
 * rings, points and collections implement drawing, hit-testing, distance, transformation,
 * inner-point search and conversion to graphics paths. Collections walk their native children by
 * index, re-reading the count each time. They wrap each child through CreateFor as needed, and in
 * the drawing and hit-test loops they dispose that wrapper straight after use. Most methods end
 * with GC.KeepAlive(this), so the wrapper and its finalizer-driven release stay alive until the
 * native calls have returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Interop;
using BriveVik.Geometry;
using BriveVik.GDI;
using BriveVik.OGRWrapper.Implementation;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.OGRWrapper.Geometries;

/// <summary>
/// Mutable point that keeps full double precision. It can be built from a PointF, from two raw
/// values or from another point; the parameterless constructor starts at the origin.
/// </summary>
public unsafe class RawDoublePoint
{
    public double x;

    public double y;

    public RawDoublePoint(PointF fpt)
    {
        x = (double)fpt.X;
        y = (double)fpt.Y;
    }

    public RawDoublePoint(double _x, double _y)
    {
        x = _x;
        y = _y;
    }

    public RawDoublePoint(RawDoublePoint dp)
    {
        x = dp.x;
        y = dp.y;
    }

    public RawDoublePoint()
    {
        x = 0D;
        y = 0D;
    }


    /// <summary>
    /// Copies both coordinates from dp into this object, so the receiving instance keeps its
    /// identity; a null dp throws when its fields are read.
    /// </summary>
    [SpecialName]
    public void op_Assign(RawDoublePoint dp)
    {
        x = dp.x;
        y = dp.y;
    }

    /// <summary>
    /// Compares both coordinates exactly, with no tolerance: (1.0, 2.0) equals (1.0, 2.0) but not
    /// (1.0, 2.0000001). A NaN coordinate makes the result false, even when a point is compared
    /// with itself.
    /// </summary>
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public bool op_Equality(RawDoublePoint dp)
    {
        bool result;
        if (x == dp.x && y == dp.y)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Exact negation of op_Equality, so a NaN coordinate makes this true.
    /// </summary>
    [SpecialName]
    [return: MarshalAs(UnmanagedType.U1)]
    public bool op_Inequality(RawDoublePoint dp)
    {
        bool result;
        if (x == dp.x && y == dp.y)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        GC.KeepAlive(this);
        return result;
    }

    public double X
    {
        get => x;
        set => x = value;
    }

    public double Y
    {
        get => y;
        set => y = value;
    }
}


public abstract unsafe partial class Geometry : IDisposable
{
    /// <summary>
    /// Handle whose m_pObj is the native feature; it is null when the geometry has no feature, and
    /// GetCFeature then returns null.
    /// </summary>
    protected unsafe NativeFeatureHandle* m_ppFeature;

    /// <summary>
    /// Native geometry read by every override; subclasses cast it to their own OGR type, so it must
    /// match the wrapper class that holds it.
    /// </summary>
    protected unsafe OGRGeometry* m_pGeometry;

    protected bool m_bOwnsFeature;

    /// <summary>
    /// Adds this geometry to a shared native argument block. LineString passes its native line to
    /// Module1.anm, and GeometryCollection forwards the call to each child in order, so a single
    /// block collects every part.
    /// </summary>
    protected internal abstract void FillGetPolygonArgs(_GetPolygonArgs* pArgs);

    /// <summary>
    /// maxDistance is an upper bound supplied by the caller; GeometryCollection lowers it as it
    /// finds closer children.
    /// </summary>
    public abstract double GetDistanceTo(PointF fpt, double maxDistance);

    public abstract void Draw(LtDrawingOptions drwOps);

    public abstract void Draw(GdipDrawingOptions drwOps);

    public abstract void Draw(GenericDrawingOptions drwOps);

    protected internal OGRGeometry* GetCGeometry() => m_pGeometry;

    /// <summary>
    /// Reads m_pObj through the handle on every call instead of caching it, so the result reflects
    /// the handle at the moment of the call.
    /// </summary>
    protected internal OGRFeature* GetCFeature()
    {
        NativeFeatureHandle* ppFeature = m_ppFeature;
        OGRFeature* result;
        if (ppFeature != null)
        {
            result = ppFeature->m_pObj;
        }
        else
        {
            result = null;
        }

        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Point returns null here, so callers must allow for a null result.
    /// </summary>
    public abstract LtNativeGraphics.INativeGeometry* CreateNativeGeometry(LtNativeGraphics.IGraphics* pGraphics);

    public abstract void Transform(Transformation2D trans);

    public abstract PointF GetInnerPoint();

    /// <summary>
    /// Overload with no transform; it passes null as the matrix.
    /// </summary>
    public IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory)
    {
        return ToGraphicsPath(factory, null);
    }

    public abstract IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform);

    /// <summary>
    /// Release path for the finalizer. Both this and ReleaseOnDispose call _Dispose, so explicit
    /// disposal and finalization run the same release.
    /// </summary>
    private void ReleaseOnFinalize()
    {
        _Dispose();
    }

    private void ReleaseOnDispose()
    {
        _Dispose();
    }

    /// <summary>
    /// disposing is true when called from Dispose() and false when called from the finalizer. The
    /// attribute marks the method as one that may handle corrupted-state exceptions raised during
    /// native release.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseOnDispose();
            return;
        }

        ReleaseOnFinalize();
    }

    ~Geometry()
    {
        Dispose(false);
    }


    /// <summary>
    /// SuppressFinalize after the release keeps the finalizer from running _Dispose a second time
    /// for this instance.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }


    protected static List<nint> s_usedOGRGeometries = [];
}


[DebuggerDisplay("Count={Count}, Start={PointArray[0]}, End={PointArray[PointArray.Length-1]} Type={GetType().FullName}")]
public unsafe partial class LineString : Geometry
{
    /// <summary>
    /// Casts m_pGeometry to the line type, so this holds only while the wrapper was built from a
    /// line string or a ring.
    /// </summary>
    protected internal override void FillGetPolygonArgs(_GetPolygonArgs* pArgs)
    {
        Module1.anm(pArgs, (OGRLineString*)m_pGeometry, true);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Calls the two-argument Draw with false; LinearRing passes true at the same point.
    /// </summary>
    public override void Draw(LtDrawingOptions drwOps)
    {
        Draw(drwOps, false);
    }

    public LineString(OGRLineString* pLineString) : base((OGRGeometry*)pLineString)
    {
    }


    /// <summary>
    /// Returns a list with one winding-mode path. AddToGraphicsPath applies applyTransform and
    /// receives false for the flag that LinearRing sets to true.
    /// </summary>
    public override IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform)
    {
        IGraphicsPath n;
        IGraphicsPath graphicsPath = factory.CreateGraphicsPath(FillMode.Winding);
        AddToGraphicsPath(graphicsPath, applyTransform, false);
        n = graphicsPath;
        List<IGraphicsPath> list = new List<IGraphicsPath>();
        list.Add(n);
        GC.KeepAlive(this);
        return list;
    }
}


[DebuggerDisplay("Count={Count}, Type={GetType().FullName}")]
public unsafe partial class LinearRing : LineString
{
    public LinearRing(OGRLinearRing* pLinearRing) : base((OGRLineString*)pLinearRing)
    {
    }

    /// <summary>
    /// The only difference from LineString's override is that the two-argument Draw receives true.
    /// </summary>
    public override void Draw(LtDrawingOptions drwOps)
    {
        Draw(drwOps, true);
    }

    /// <summary>
    /// Same as LineString's version, except that AddToGraphicsPath receives true.
    /// </summary>
    public override IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform)
    {
        IGraphicsPath n;
        IGraphicsPath graphicsPath = factory.CreateGraphicsPath(FillMode.Winding);
        AddToGraphicsPath(graphicsPath, applyTransform, true);
        n = graphicsPath;
        List<IGraphicsPath> list = new List<IGraphicsPath>();
        list.Add(n);
        GC.KeepAlive(this);
        return list;
    }

    /// <summary>
    /// Returns the centroid when the ring contains it. In a C-shaped ring the centroid can fall in
    /// the gap; the inner point of the polygon conversion is then used instead.
    /// </summary>
    public override PointF GetInnerPoint()
    {
        PointF point = Centroid;
        PointF result;
        if (Contains(point))
        {
            GC.KeepAlive(this);
            result = point;
        }
        else
        {
            // The conversion uses 0f and is disposed once its inner point has been read.
            PolyPolygonF ltPolyPolygonF = ToPolyPolygonF(0f);
            result = ltPolyPolygonF.InnerPoint;
            if (ltPolyPolygonF != null)
            {
                ltPolyPolygonF.Dispose();
            }
        }

        GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Returns None unless the ring converts to exactly one polygon; a conversion with zero or two
    /// polygons gives None. Otherwise it reports that polygon's rotation direction. The temporary
    /// conversion is disposed on both paths.
    /// </summary>
    public RotationDirections GetRotationDirection()
    {
        PolyPolygonF ltPolyPolygonF = ToPolyPolygonF(0f);
        if (ltPolyPolygonF.PolygonCount != 1)
        {
            ltPolyPolygonF.Dispose();
            GC.KeepAlive(this);
            return RotationDirections.None;
        }

        RotationDirections rotationDirection = ltPolyPolygonF.GetPolygon(0).RotationDirection;
        ltPolyPolygonF.Dispose();
        GC.KeepAlive(this);
        return rotationDirection;
    }
}


[DebuggerDisplay("Count={Count}, Type={GetType().FullName}")]
public unsafe partial class GeometryCollection : Geometry
{
    /// <summary>
    /// Children come from Geometries in index order, so the block is filled in the native
    /// collection's order.
    /// </summary>
    protected internal override void FillGetPolygonArgs(_GetPolygonArgs* pArgs)
    {
        using IEnumerator<Geometry> enumerator = Geometries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.FillGetPolygonArgs(pArgs);
        }

        GC.KeepAlive(this);
    }

    public GeometryCollection(OGRGeometryCollection* pGeomCollection) : base((OGRGeometry*)pGeomCollection)
    {
    }


    /// <summary>
    /// Asks the native collection on every access; the count is not cached.
    /// </summary>
    public int Count
    {
        get
        {
            int num = Module1.bfv((OGRGeometryCollection*)m_pGeometry);
            GC.KeepAlive(this);
            return num;
        }
    }


    /// <summary>
    /// Builds a new list of new wrappers on every call, so changes to the native collection appear
    /// on the next call. The positive-count check before the do-while makes an empty collection
    /// return an empty list.
    /// </summary>
    public List<Geometry> Geometries
    {
        get
        {
            List<Geometry> list = new List<Geometry>();
            int num = 0;
            if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
            {
                do
                {
                    Geometry item = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num));
                    list.Add(item);
                    num++;
                } while (num < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
            }

            GC.KeepAlive(this);
            return list;
        }
    }

    /// <summary>
    /// Wraps each child, draws it and disposes the wrapper at once, so only one child wrapper is
    /// alive at a time. A child that CreateFor returns as null is skipped.
    /// </summary>
    public override void Draw(LtDrawingOptions drwOps)
    {
        int num = 0;
        if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
        {
            do
            {
                Geometry geometry = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num));
                if (geometry != null)
                {
                    geometry.Draw(drwOps);
                    geometry.Dispose();
                }

                num++;
            } while (num < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Same wrap, draw and dispose loop over the children as the LtDrawingOptions overload.
    /// </summary>
    public override void Draw(GdipDrawingOptions drwOps)
    {
        int num = 0;
        if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
        {
            do
            {
                Geometry geometry = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num));
                if (geometry != null)
                {
                    geometry.Draw(drwOps);
                    geometry.Dispose();
                }

                num++;
            } while (num < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Same wrap, draw and dispose loop over the children as the LtDrawingOptions overload.
    /// </summary>
    public override void Draw(GenericDrawingOptions drwOps)
    {
        int num = 0;
        if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
        {
            do
            {
                Geometry geometry = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num));
                if (geometry != null)
                {
                    geometry.Draw(drwOps);
                    geometry.Dispose();
                }

                num++;
            } while (num < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Stops at the first child that contains the point, so later children are never wrapped.
    /// Returns false for an empty collection or when no child contains the point.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Contains(PointF fpt)
    {
        int num = 0;
        if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
        {
            do
            {
                Geometry geometry = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num));
                if (geometry != null)
                {
                    bool result = geometry.Contains(fpt);
                    geometry.Dispose();
                    if (result)
                    {
                        return true;
                    }
                }

                num++;
            } while (num < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
        }

        GC.KeepAlive(this);
        return false;
    }

    /// <summary>
    /// Keeps the smallest child distance, starting from double.MaxValue, and lowers maxDistance to
    /// it so later children are queried with a tighter bound. Example: with maxDistance 100 and
    /// child distances 40 then 70, the bound drops to 40 after the first child and the result is
    /// 40. An empty collection returns double.MaxValue.
    /// </summary>
    public override double GetDistanceTo(PointF fpt, double maxDistance)
    {
        double num = double.MaxValue;
        int num2 = 0;
        if (0 < Module1.bfv((OGRGeometryCollection*)m_pGeometry))
        {
            do
            {
                Geometry geometry = CreateFor(Module1.bfu((OGRGeometryCollection*)m_pGeometry, num2));
                if (geometry != null)
                {
                    double distanceTo = geometry.GetDistanceTo(fpt, maxDistance);
                    geometry.Dispose();
                    if (num >= distanceTo)
                    {
                        num = distanceTo;
                    }

                    maxDistance = Math.Min(maxDistance, num);
                }

                num2++;
            } while (num2 < Module1.bfv((OGRGeometryCollection*)m_pGeometry));
        }

        GC.KeepAlive(this);
        return num;
    }

    /// <summary>
    /// Transforms each child in turn, through the wrappers that Geometries builds for them.
    /// </summary>
    public override void Transform(Transformation2D trans)
    {
        using IEnumerator<Geometry> enumerator = Geometries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Transform(trans);
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Picks the child whose bounding box has the largest area (width times height) and returns
    /// that child's inner point. A later child must be strictly larger, so ties keep the earlier
    /// one. A zero-area box, such as 10 by 0, is never picked, so a collection of only such
    /// children returns PointF.Empty, as an empty collection does.
    /// </summary>
    public override PointF GetInnerPoint()
    {
        Geometry geometry = null;
        double num = 0.0;
        foreach (Geometry current in Geometries)
        {
            RectangleF boundingBox = current.GetBoundingBox();
            double width = boundingBox.Width;
            double num2 = boundingBox.Height * width;
            if (num2 <= num)
            {
                continue;
            }

            num = num2;
            geometry = current;
        }

        if (geometry == null)
        {
            GC.KeepAlive(this);
            return PointF.Empty;
        }

        PointF innerPoint = geometry.GetInnerPoint();
        GC.KeepAlive(this);
        return innerPoint;
    }

    /// <summary>
    /// Appends each child's paths in child order, so nested collections flatten into one list.
    /// </summary>
    public override IEnumerable<IGraphicsPath> ToGraphicsPath(IDrawingFactory factory, Matrix applyTransform)
    {
        List<IGraphicsPath> list = new List<IGraphicsPath>();
        foreach (Geometry current in Geometries)
        {
            list.AddRange(current.ToGraphicsPath(factory, applyTransform));
        }

        GC.KeepAlive(this);
        return list;
    }
}


[DebuggerDisplay("Polygons.Count={Polygons.Count}, Type={GetType().FullName}")]
public unsafe class MultiPolygon : GeometryCollection
{
    public MultiPolygon(OGRMultiPolygon* pMultiPolygon) : base((OGRGeometryCollection*)pMultiPolygon)
    {
    }

    /// <summary>
    /// Wraps each non-null native child directly as a Polygon without going through CreateFor, so
    /// every child is treated as a polygon.
    /// </summary>
    public List<Polygon> Polygons
    {
        get
        {
            OGRMultiPolygon* pMultiPolygon = (OGRMultiPolygon*)m_pGeometry;
            List<Polygon> list = [];
            int num = 0;
            if (0 < Module1.bfv((OGRGeometryCollection*)pMultiPolygon))
            {
                do
                {
                    OGRPolygon* pGeometry = (OGRPolygon*)Module1.bfu((OGRGeometryCollection*)pMultiPolygon, num);
                    if (pGeometry != null)
                    {
                        list.Add(new Polygon(pGeometry));
                    }

                    num++;
                } while (num < Module1.bfv((OGRGeometryCollection*)pMultiPolygon));
            }

            GC.KeepAlive(this);
            return list;
        }
    }

    /// <summary>
    /// Merges every child's polygons into one PolyPolygonF and returns the inner point of the whole
    /// set. GeometryCollection instead picks one child by box area. The merged object is disposed
    /// after InnerPoint has been read.
    /// </summary>
    public override PointF GetInnerPoint()
    {
        OGRMultiPolygon* pMultiPolygon = (OGRMultiPolygon*)m_pGeometry;
        PolyPolygonF polyPolygonF = new PolyPolygonF();
        for (int i = 0; i < Module1.bfv((OGRGeometryCollection*)pMultiPolygon); i++)
        {
            OGRPolygon* pGeometry = (OGRPolygon*)Module1.bfu((OGRGeometryCollection*)pMultiPolygon, i);
            if (pGeometry != null)
            {
                // LtPolygon is cast to PolyPolygonF, and each of its polygons is added in order.
                PolyPolygonF polyPolygonF2 = (PolyPolygonF)new Polygon(pGeometry).LtPolygon;
                for (int j = 0; j < polyPolygonF2.PolygonCount; j++)
                {
                    polyPolygonF.Add(polyPolygonF2.GetPolygon(j));
                }
            }
        }

        PointF innerPoint = polyPolygonF.InnerPoint;
        if (polyPolygonF != null)
        {
            polyPolygonF.Dispose();
        }

        GC.KeepAlive(this);
        return innerPoint;
    }
}


[DebuggerDisplay("Count={Count}, Type={GetType().FullName}")]
public unsafe class MultiLineString : GeometryCollection
{
    public MultiLineString(OGRMultiLineString* pMultiLineString) : base((OGRGeometryCollection*)pMultiLineString)
    {
    }
}


[DebuggerDisplay("X={X}, Y={Y}, Type={GetType().FullName}")]
public unsafe partial class Point : Geometry
{
    public Point(OGRPoint* pPoint) : base((OGRGeometry*)pPoint)
    {
    }

    /// <summary>
    /// Returns null: a point produces no native geometry here.
    /// </summary>
    public override LtNativeGraphics.INativeGeometry* CreateNativeGeometry(LtNativeGraphics.IGraphics* pGraphics)
    {
        return null;
    }

    /// <summary>
    /// maxDistance is not used. The four-argument overload receives the query point first and this
    /// point's coordinates second.
    /// </summary>
    public override double GetDistanceTo(PointF fpt, double maxDistance)
    {
        double y = Y;
        double x = X;
        double y2 = fpt.Y;
        double x2 = fpt.X;
        double distanceTo = GetDistanceTo(x2, y2, x, y);
        GC.KeepAlive(this);
        return distanceTo;
    }
}


[DebuggerDisplay("Count={Count}, Type={GetType().FullName}")]
public unsafe class MultiPoint : GeometryCollection
{
    public MultiPoint(OGRMultiPoint* pMultiPoint) : base((OGRGeometryCollection*)pMultiPoint)
    {
    }

    /// <summary>
    /// Returns the first point's inner point, or PointF.Empty when the collection is empty.
    /// Geometries wraps every child even though only the first is used.
    /// </summary>
    public override PointF GetInnerPoint()
    {
        if (Count == 0)
        {
            return PointF.Empty;
        }

        PointF innerPoint = Geometries[0].GetInnerPoint();
        GC.KeepAlive(this);
        return innerPoint;
    }
}

public unsafe partial class WktStringConversion
{
    public WktStringConversion()
    {
    }
}
