// Native types of the geometry kernel that the C++/CLI half of BriveVik.Geometry passes around.
// The kernel itself is native code that is not in the source; its stand-in is stubs/GeometryKernel.
// Points, rectangles and lines are plain values. The kernel objects (polygons, polylines, quadtree,
// splitter, ...) keep in their first eight bytes a GCHandle to the stand-in's object, the same
// GCHandle-in-slot layout that Module1 uses for its managed handles (aw, ax, bs, cp, cq, cx).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>Punkt mit float-Koordinaten, gleiches Layout wie PointF.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct CFPoint
{
    /// <summary>
    /// Sequential layout with x before y makes 8 bytes, so an array of CFPoint is a flat run of x,
    /// y float pairs.
    /// </summary>
    internal float x;
    internal float y;
}

/// <summary>Rechteck aus linker oberer und rechter unterer Ecke.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct CFRect
{
    /// <summary>
    /// Stores corners, not size: a rectangle at (10, 20) that is 30 wide and 40 high is kept as
    /// left 10, top 20, right 40, bottom 60.
    /// </summary>
    internal float left;
    internal float top;
    internal float right;
    internal float bottom;
}

/// <summary>Strecke von p1 nach p2.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct CFLine
{
    /// <summary>
    /// Two CFPoint values back to back give 16 bytes in the order p1.x, p1.y, p2.x, p2.y.
    /// </summary>
    internal CFPoint p1;
    internal CFPoint p2;
}

/// <summary>Ergebnis eines Punkt-auf-Linie-Tests.</summary>
public enum pt_on_line_results
{
    /// <summary>
    /// The explicit numbers 0 to 3 keep each integer bound to the same result whatever order the
    /// members are written in.
    /// </summary>
    not_on_line = 0,
    on_line = 1,
    on_start = 2,
    on_end = 3
}

/// <summary>Kernel object: GCHandle slot (the base of CFPolyline).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFPolygon
{
    /// <summary>
    /// Size = 8 keeps the struct at eight bytes even in a process where IntPtr has only four.
    /// </summary>
    internal IntPtr handle;

    /// <summary>
    /// undefiniert is 0, so a default or zero-filled value of this enum reads as undefiniert.
    /// </summary>
    public enum drehsinn
    {
        undefiniert = 0,
        rechts = 1,
        links = 2
    }
}

/// <summary>
/// Same single handle slot as CFPolygon, so a pointer to either type reads the handle at offset 0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFPolyline
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFPolyPolygon
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFPolyPolyline
{
    internal IntPtr handle;
}

/// <summary>
/// Module1.rs reaches this type by casting the quadtree field of QuadtreeFNativeState, a long, to
/// CFQuadtree* and passes it to GeometryKernel.CFQuadtree_delete.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFQuadtree
{
    internal IntPtr handle;

    /// <summary>
    /// BoundingBox is 0, so a default value of this enum is BoundingBox.
    /// </summary>
    public enum TouchedCheckMode
    {
        BoundingBox = 0,
        Exact = 1
    }
}

/// <summary>
/// Only the handle is declared, yet Size = 184 reserves the full block: the remaining 176 bytes
/// have no field, and sizeof and Marshal.SizeOf report 184.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
public struct CFPolygonSplitter
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CPolylineConcatenation
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CFVoronoiCreator
{
    internal IntPtr handle;
}

/// <summary>
/// Size = 16 with one declared handle: the second eight bytes belong to the layout but have no
/// field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct NativeCoveredArea
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct FPolygonCollection
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct PointCollection
{
    internal IntPtr handle;

    /// <summary>
    /// The iterator is its own eight-byte value holding a long position, so copying it does not
    /// copy the collection's handle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct iterator
    {
        internal long position;
    }
}

/// <summary>
/// The 8-byte point sits at offset 0 and the long label at offset 8, so the struct is 16 bytes with
/// no padding between them.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CLabeledFPoint
{
    internal CFPoint point;
    internal long label;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CConcatenationObject
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CLineConcatenationObject
{
    internal IntPtr handle;
}

/// <summary>
/// IFPointTransformation, IFPolygonSplitterEvent, IFQuadtreeGeometryInformationProvider and
/// CPolygonSplitterFEventHanlder repeat the single eight-byte handle slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IFPointTransformation
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IFPolygonSplitterEvent
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IFQuadtreeGeometryInformationProvider
{
    internal IntPtr handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CPolygonSplitterFEventHanlder
{
    internal IntPtr handle;
}

// GCHandle slots of Module1 (Read*/Set*/Free*/Alloc* helpers).
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct aw { internal long handle; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ax { internal long handle; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct bs { internal long handle; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct cp { internal long handle; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct cq { internal long handle; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct cx { internal long handle; }
/// <summary>
/// cf has the same first, last, end layout as the StdInterop triples: for a buffer of four 8-byte
/// elements holding three, last - first is 24 and end - first is 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cf { internal long first; internal long last; internal long end; }

// Placement-new tags of the C++ runtime.
internal static class g { internal struct __clr_placement_new_t { } }
internal static class h { internal struct __clr_placement_new_t { } }

// C++ runtime records that only pass through.
[StructLayout(LayoutKind.Sequential)] internal struct _EXCEPTION_POINTERS { internal IntPtr ExceptionRecord; internal IntPtr ContextRecord; }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct __std_exception_data { internal IntPtr what; internal IntPtr doFree; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _s__ThrowInfo { internal long attributes; }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct PostDllMain { internal long storage; }

namespace ElleMex
{
    /// <summary>Affine 2D transformation (m11 m12 m21 m22 dx dy), as BriveVik.Drawing.Drawing2D.Matrix.Elements.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tagMatrix
    {
        /// <summary>
        /// Six floats in Elements order; a point (x, y) maps to (x*m11 + y*m21 + dx, x*m12 + y*m22
        /// + dy), so with m11 = m22 = 1, m12 = m21 = 0, dx = 5 and dy = 0 the point (2, 3) becomes
        /// (7, 3).
        /// </summary>
        internal float m11;
        internal float m12;
        internal float m21;
        internal float m22;
        internal float dx;
        internal float dy;
    }
}

namespace e
{
    /// <summary>
    /// Module1.tv takes a pointer to this eight-byte block but only sets kn and IsLoaded, leaving
    /// the block itself untouched.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long _storage;
    }

    internal enum Progress
    {
        NotStarted = 0,
        Started = 1,
        Finished = 2
    }
}

namespace BriveVik.Geometry
{
    /// <summary>Schluessel eines Objekts im nativen Quadtree (GCHandle auf den verwalteten Schluessel).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct QuadtreeF_Key
    {
        internal IntPtr handle;
    }
}

namespace BriveVik.Geometry.Interop
{
    /// <summary>Native state of a QuadtreeF: the kernel quadtree and the provider slot (24 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct QuadtreeFNativeState
    {
        /// <summary>
        /// Module1.rs deletes the kernel quadtree only when this is nonzero and then zeroes it, so
        /// a second rs call finds 0 and deletes nothing.
        /// </summary>
        internal long quadtree;
        /// <summary>
        /// rs zeroes provider in every case, even when quadtree was already 0.
        /// </summary>
        internal long provider;
        /// <summary>
        /// reserved fills the last eight of the 24 bytes; rs leaves it unchanged.
        /// </summary>
        internal long reserved;
    }
}

/// <summary>std:: containers of the kernel interface (vectors, shared pointers, functions); opaque.</summary>
internal static class StdInterop
{
    /// <summary>
    /// In each first, last, end triple the used bytes are last - first and the capacity end -
    /// first; for example, 48 used bytes of 16-byte objects mean three elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ConcatObjectVector { internal long first; internal long last; internal long end; }
    /// <summary>
    /// Empty types are declared with Size = 1, the size an empty struct takes anyway; they carry no
    /// data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct aa { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ab { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ac { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ad { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ae { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct af { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct az { internal long ptr; internal long rep; }
    /// <summary>
    /// bb, bc and bd are emptied by Module1.ns, nt and nu through ReleaseVector, which frees end -
    /// first bytes when first is nonzero and then zeroes all three fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bb { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bc { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bd { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bf { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct bg { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bh { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct bz { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ca { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cc { internal long first; internal long last; internal long end; }
    /// <summary>
    /// Size = 64 with only storage declared leaves 56 bytes without a field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)] internal struct ce { internal long storage; }
    /// <summary>
    /// ch, ci and cj are emptied the same way by Module1.qh, qj and qm.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ch { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ci { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cj { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ck { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct cl { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cm { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cn { internal long first; internal long last; internal long end; }
    /// <summary>
    /// co and cv are emptied by Module1.sg and sv.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct co { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct cr { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct cv { internal long first; internal long last; internal long end; }
    /// <summary>
    /// q is emptied by Module1.qk.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct q { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct w { internal long first; internal long last; internal long end; }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct z { internal long first; internal long last; internal long end; }
}
