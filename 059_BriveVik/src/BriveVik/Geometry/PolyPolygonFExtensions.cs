/*
 * Helpers for polygon sets: IsRectangle accepts only a set holding exactly one polygon that the
 * single-polygon rectangle test accepts, and ToPolyPolygonF maps RectangleF.Empty to
 * PolyPolygonF.Empty.
 */
using BriveVik.Drawing;


namespace BriveVik.Geometry
{
        public class PolyPolygonFExtensions
    {

        public static bool IsRectangle(PolyPolygonF polygon)
          {
            // Enthaelt ein PolyPolygon genau ein Rechteck?
            if ((polygon != null))
            {
              if ((polygon.PolygonCount == 1))
              {
                return PolygonFExtensions.IsRectangle(polygon.GetPolygon(0));
              }
            }
            return false;
          }

          public static PolyPolygonF ToPolyPolygonF(RectangleF frt)
          {
            return (frt != RectangleF.Empty) ? new PolyPolygonF(frt) : PolyPolygonF.Empty;
          }

    }
}
