// Stand-in for the native geometry kernel (BriveVik.Geometry.Core / ElleMex, C++ code that is not in
// the source): the quadtree behind QuadtreeF (CFQuadtree*). It indexes keys by their bounding boxes and
// hands on to NetTopologySuite's Quadtree; the exact geometry tests are made by QuadtreeF itself with
// its IQuadtreeFGeometryInformationProvider.
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using NetTopologySuite.Geometries;

internal static unsafe partial class GeometryKernel
{
    /// <summary>Kernel object of a CFQuadtree: keys with their bounding boxes.</summary>
    internal sealed class KQuadtree
    {
        internal NetTopologySuite.Index.Quadtree.Quadtree<object> Index = new NetTopologySuite.Index.Quadtree.Quadtree<object>();
        internal readonly Dictionary<object, RectangleF> Boxes = new Dictionary<object, RectangleF>();
        internal RectangleF Area;
        internal ulong Depth;
    }

    internal static CFQuadtree* CFQuadtree_create()
    {
        return (CFQuadtree*)AllocHandle(new KQuadtree(), 8);
    }

    internal static void CFQuadtree_delete(CFQuadtree* p0)
    {
        FreeHandle(p0);
    }

    /// <summary>Removes all keys (Module1.adb, QuadtreeF.Clear).</summary>
    internal static void CFQuadtree_initiateGeometries(CFQuadtree* p0)
    {
        KQuadtree q = Target<KQuadtree>(p0);
        q.Index = new NetTopologySuite.Index.Quadtree.Quadtree<object>();
        q.Boxes.Clear();
    }

    /// <summary>
    /// Area and subdivision depth the tree is prepared for (Module1.ada, QuadtreeF.Precalc). The NTS
    /// quadtree grows by itself; both are kept only as information.
    /// </summary>
    internal static void CFQuadtree_setGeometryBox(CFQuadtree* p0, CFRect* p1, ulong p2)
    {
        KQuadtree q = Target<KQuadtree>(p0);
        q.Area = RectangleF.FromLTRB(p1->left, p1->top, p1->right, p1->bottom);
        q.Depth = p2;
    }

    /// <summary>Adds the key with its bounding box; a key inserted again replaces its old entry.</summary>
    internal static void CFQuadtree_insert(CFQuadtree* p0, object key, RectangleF box)
    {
        KQuadtree q = Target<KQuadtree>(p0);
        RectangleF old;
        if (q.Boxes.TryGetValue(key, out old))
        {
            q.Index.Remove(ToEnvelope(old), key);
        }
        q.Boxes[key] = box;
        q.Index.Insert(ToEnvelope(box), key);
    }

    /// <summary>The keys whose bounding box intersects the rectangle or touches it.</summary>
    internal static List<KeyValuePair<object, RectangleF>> CFQuadtree_query(CFQuadtree* p0, RectangleF rect)
    {
        KQuadtree q = Target<KQuadtree>(p0);
        Envelope env = ToEnvelope(rect);
        var result = new List<KeyValuePair<object, RectangleF>>();
        foreach (object key in q.Index.Query(env))
        {
            RectangleF box;
            // The NTS quadtree returns candidates only; the boxes are tested here.
            if (q.Boxes.TryGetValue(key, out box) && ToEnvelope(box).Intersects(env))
            {
                result.Add(new KeyValuePair<object, RectangleF>(key, box));
            }
        }
        return result;
    }

    private static Envelope ToEnvelope(RectangleF r)
    {
        return new Envelope(r.Left, r.Right, r.Top, r.Bottom);
    }
}
