/*
 * Declares only fields, with no behavior of its own: a raw unmanaged pointer, a PolyPolygonF
 * reference and a NetTopologySuite geometry, all internal to the assembly.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Geometry
{
        #region class SplitPolylinePreparation
        public class SplitPolylinePreparation
        {
                // Data types
                internal unsafe void*     m_ptr;
                internal PolyPolygonF    m_polygonRef;
                internal NetTopologySuite.Geometries.Geometry m_geometry;
        }
        #endregion
}
