/*
 * Converts between WKT text and polygon or polyline sets through native OGR geometries. Reading
 * goes through FromWkt, whose wrapper the callers dispose with using once it is converted; null or
 * empty text gives an empty set rather than an error. Writing builds a native geometry, then
 * ToWktAndDestroy exports it and destroys it in a finally block, even when the export throws.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.OGRWrapper.Implementation;

namespace BriveVik.OGRWrapper.Geometries
{
    partial class WktStringConversion
    {
        /// <summary>Fläche(n) aus WKT (POLYGON, MULTIPOLYGON, ...).</summary>
        public static PolyPolygonF CreateForWkt(string wktString)
        {
            using (Geometry g = FromWkt(wktString))
                return g != null ? g.ToPolyPolygonF() : new PolyPolygonF();
        }

        /// <summary>Linie(n) aus WKT (LINESTRING, MULTILINESTRING, ...).</summary>
        public static PolyPolylineF CreateForWktL(string wktString)
        {
            using (Geometry g = FromWkt(wktString))
                return g != null ? g.ToPolyPolylineF() : new PolyPolylineF();
        }

        /// <summary>Fläche(n) als MULTIPOLYGON-WKT.</summary>
        public static string GetWktString(PolyPolygonF p)
        {
            if (p == null)
                return null;
            return ToWktAndDestroy(OgrGeometryBuilder.FromPolyPolygon(p));
        }

        /// <summary>Linie(n) als MULTILINESTRING-WKT.</summary>
        public static string GetWktStringL(PolyPolylineF p)
        {
            if (p == null)
                return null;
            IntPtr hGeom = NativeMethods.OGR_G_CreateGeometry(5);
            // Each polyline becomes an open line string that the collection takes over directly,
            // so only the collection is destroyed afterwards.
            for (int i = 0; i < p.PolylineCount; i++)
                NativeMethods.OGR_G_AddGeometryDirectly(hGeom, OgrGeometryBuilder.FromPoints(p.GetPolyline(i).Points, 2, false));
            return ToWktAndDestroy(hGeom);
        }

        private static unsafe Geometry FromWkt(string wkt)
        {
            // Returning null here lets CreateForWkt and CreateForWktL hand back an empty set,
            // since using accepts a null resource.
            if (string.IsNullOrEmpty(wkt))
                return null;
            NativeMethods.OGRRegisterAll();
            byte[] bytes = NativeMethods.Utf8(wkt);
            fixed (byte* pb = bytes)
            {
                IntPtr p = (IntPtr)pb;
                IntPtr hGeom;
                // OGR advances p past the parsed text, hence the by-ref local copy of the pinned
                // pointer; a nonzero error code and a null handle both become a FormatException.
                if (NativeMethods.OGR_G_CreateFromWkt(ref p, IntPtr.Zero, out hGeom) != 0 || hGeom == IntPtr.Zero)
                    throw new FormatException("Ungültiger WKT-Text");
                return Geometry.CreateOwned((OGRGeometry*)hGeom);
            }
        }

        private static string ToWktAndDestroy(IntPtr hGeom)
        {
            try
            {
                IntPtr p;
                NativeMethods.OGR_G_ExportToWkt(hGeom, out p);
                return NativeMethods.TakeUtf8(p);
            }
            finally
            {
                NativeMethods.OGR_G_DestroyGeometry(hGeom);
            }
        }
    }
}
