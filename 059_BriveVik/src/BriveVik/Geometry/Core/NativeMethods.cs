/*
 * Forwards memory allocation, polygon splitting and polyline concatenation calls to Module1 and
 * GeometryKernel, working on raw pointers to kernel structures. A splitter is built in
 * caller-supplied memory with an event pointer, fed rings that each carry a tag id, split, and
 * then read by result index below the result count. A concatenation is created with a capacity,
 * fed point arrays, concatenated, and then read chain by chain. Its ForcePolygons flag and its
 * chain list are reached through GeometryKernel.Concatenation for the given pointer.
 */
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Aufrufe in den Geometriekern für PolygonSplitterF und PolylineFBuilder.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        #region Speicher
        /// <summary>
        /// Allocates size bytes through Module1; delete also takes a size, so callers have to keep
        /// the size they allocated with.
        /// </summary>
        internal static void* @new(ulong size)
        {
            return Module1.@new(size);
        }

        internal static void delete(void* p, ulong size)
        {
            Module1.delete(p, size);
        }

        /// <summary>
        /// Narrows a ulong count to int through Module1, for counts such as
        /// GetPolygonSplitterResultCount that index int-based arrays.
        /// </summary>
        internal static int ToIntSafe(ulong i)
        {
            return Module1.ToIntSafe(i);
        }
        #endregion

        #region CFPolygonSplitter
        /// <summary>
        /// pMemory is storage the caller provides for the splitter, and the returned pointer is
        /// what the other splitter calls take; pEvent is handed to the kernel unchanged.
        /// </summary>
        internal static CFPolygonSplitter* ConstructPolygonSplitter(CFPolygonSplitter* pMemory, IFPolygonSplitterEvent* pEvent)
        {
            return GeometryKernel.CFPolygonSplitter_construct(pMemory, pEvent);
        }

        internal static void DestroyPolygonSplitter(CFPolygonSplitter* pSplitter)
        {
            GeometryKernel.CFPolygonSplitter_destroy(pSplitter);
        }

        /// <summary>
        /// All rings of the polypolygon go in as one entry under tagId, so the tag names the whole
        /// area and not a single ring.
        /// </summary>
        internal static void AddPolyPolygonToSplitter(CFPolygonSplitter* pSplitter, CFPolyPolygon* pPolyPolygon, long tagId)
        {
            GeometryKernel.CFPolygonSplitter_add(pSplitter, GeometryKernel.CFPolyPolygon_rings(pPolyPolygon), tagId);
        }

        internal static void AddPolygonToSplitter(CFPolygonSplitter* pSplitter, CFPolygon* pPolygon, long tagId)
        {
            // A single polygon is wrapped as a one-ring array, so polygons and polypolygons reach
            // the kernel through the same add call.
            GeometryKernel.CFPolygonSplitter_add(pSplitter, new PointF[][] { GeometryKernel.GetPoints(pPolygon) }, tagId);
        }

        internal static void SplitPolygons(CFPolygonSplitter* pSplitter)
        {
            GeometryKernel.CFPolygonSplitter_split(pSplitter);
        }

        internal static ulong GetPolygonSplitterResultCount(CFPolygonSplitter* pSplitter)
        {
            // Valid nResult values for GetPolygonSplitterResult run from 0 to this count minus
            // one.
            return GeometryKernel.CFPolygonSplitter_resultCount(pSplitter);
        }

        /// <summary>
        /// Punkte der Grenzlinie nResult und die Tag-Ids links und rechts davon (0: keine Fläche).
        /// </summary>
        internal static PointF[] GetPolygonSplitterResult(CFPolygonSplitter* pSplitter, ulong nResult, out long leftId, out long rightId)
        {
            // Unpacks the kernel result into the two out ids and the boundary points; an id of 0
            // means no area lies on that side.
            GeometryKernel.KSplitResult result = GeometryKernel.CFPolygonSplitter_result(pSplitter, nResult);
            leftId = result.Left;
            rightId = result.Right;
            return result.Points;
        }
        #endregion

        #region CPolylineConcatenation
        internal static CPolylineConcatenation* CreatePolylineConcatenation(int capacity)
        {
            // capacity is passed straight to the kernel constructor.
            return GeometryKernel.CPolylineConcatenation_new(capacity);
        }

        internal static void DeletePolylineConcatenation(CPolylineConcatenation* pConcatenation)
        {
            GeometryKernel.CPolylineConcatenation_delete(pConcatenation);
        }

        internal static void AddPolyline(CPolylineConcatenation* pConcatenation, PointF[] points)
        {
            GeometryKernel.CPolylineConcatenation_add(pConcatenation, points);
        }

        internal static void ConcatenatePolylines(CPolylineConcatenation* pConcatenation)
        {
            GeometryKernel.CPolylineConcatenation_concatenate(pConcatenation);
        }

        internal static bool GetForcePolygons(CPolylineConcatenation* pConcatenation)
        {
            // The flag lives on the managed Concatenation object that belongs to the pointer, not
            // in native memory.
            return GeometryKernel.Concatenation(pConcatenation).ForcePolygons;
        }

        internal static void SetForcePolygons(CPolylineConcatenation* pConcatenation, bool value)
        {
            GeometryKernel.Concatenation(pConcatenation).ForcePolygons = value;
        }

        internal static int GetConcatenatedCount(CPolylineConcatenation* pConcatenation)
        {
            // The chain count bounds n for GetConcatenatedPoints and GetConcatenationParts.
            return GeometryKernel.Concatenation(pConcatenation).Chains.Count;
        }

        internal static PointF[] GetConcatenatedPoints(CPolylineConcatenation* pConcatenation, int n)
        {
            return GeometryKernel.CPolylineConcatenation_points(pConcatenation, n);
        }

        /// <summary>
        /// Die eingefügten Linien der verbundenen Linie n: Index in Einfügereihenfolge und ob sie rückwärts genommen wurde.
        /// </summary>
        internal static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, bool>> GetConcatenationParts(CPolylineConcatenation* pConcatenation, int n)
        {
            // A pair (2, true) in the list means the third added polyline is part of chain n and
            // was taken reversed.
            return GeometryKernel.Concatenation(pConcatenation).Chains[n];
        }
        #endregion
    }
}
