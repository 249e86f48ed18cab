/*
 * Checks whether a polygon is an axis-aligned rectangle by the directions of its edges, and
 * converts a rectangle into a polygon, giving PolygonF.Empty for an empty rectangle.
 */
using BriveVik.Drawing;


namespace BriveVik.Geometry
{
        public class PolygonFExtensions
    {
         // Enthaelt ein Polygon genau ein Rechteck?
          public static bool IsRectangle(PolygonF polygon)
          {
            if (polygon == null)
            {
              return false;
            }

            if (polygon.PointCount > 5)
            {
              return false;
            }
            if (polygon.PointCount < 4)
            {
              return false;
            }
            PointF[] pts = polygon.Points;

            // Geschlossene Polygone haben fuenf Punkte, der erste muss
            // gleich dem fuenften sein.
            if (polygon.PointCount == 5)
            {
              if (pts[0] != pts[4])
              {
                return false;
              }
            }

            // Only points 0 to 3 are used below; a fifth point matters only for the closing check
            // above.
            Directions prev = default(Directions);

            // Five passes cover the four edges from point 0 around back to point 0 and then edge 0
            // once more, so the last edge is checked against the first. For
            // (0,0),(2,0),(2,1),(0,1) the sequence is horizontal, vertical, horizontal, vertical,
            // horizontal, so it passes.
            for (int i = 0; i < 5; i++)
            {
              int a = i % 4;
              int b = (i + 1) % 4;

              // In welche Richtung geht die Kante?
              // 0 == gleich, 1 == waagerecht, 2 == senkrecht

              int x0 = (pts[a].X != pts[b].X) ? 1 : 0;
              int y0 = (pts[a].Y != pts[b].Y) ? 1 : 0;

              Directions new_;
              if (x0 != 0)
              {
                if (y0 != 0)
                {
                  return false;
                }
                if (prev == Directions.Horizontal)
                {
                  return false;
                }
                new_ = Directions.Horizontal;
              }
              else
              {
                // An edge where neither coordinate changes counts as vertical without this
                // alternation check.
                if (y0 != 0 && prev == Directions.Vertical)
                {
                  return false;
                }
                new_ = Directions.Vertical;
              }
              prev = new_;
            }

            return true;
          }

          public static PolygonF ToPolygonF(RectangleF frt)
          {
            return (frt != RectangleF.Empty) ? new PolygonF(frt) : PolygonF.Empty;
          }

    }
}
