/*
 * Removes places where a polyline runs back over itself. A point whose previous and next points
 * are equal marks a turn. The check widens outward while the points on both sides keep matching,
 * then drops the doubled part by cutting the polyline. CheckRückläufer applies this to each
 * polyline and returns its input unchanged when nothing was cut, which lets callers tell by
 * reference whether a new object needs disposing.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
    public static class UrkarteGeometryCorrections
    {
        public static PolyPolylineF CheckRückläufer(PolyPolylineF ppl)
        {
            // Pieces from a cut differ by reference from the input polyline, which is how
            // anyErrors is detected. If there are none, the unused collection is disposed and the
            // input is returned.
            PolyPolylineF ret = new PolyPolylineF();
            bool anyErrors = false;
            foreach (PolylineF pl in ppl.Polylines)
            {
                foreach (PolylineF geo in InternalCheckRückläufer(pl))
                {
                    ret.Add(geo);
                    if (!ReferenceEquals(geo, pl))
                    {
                        anyErrors = true;
                    }
                }
            }
            if (!anyErrors)
            {
                ret.Dispose();
                return ppl;
            }
            return ret;
        }

        /// <summary>
        /// Only the first turn is handled and the pieces are not checked again. Example: A B C B D
        /// turns at C (index 2) and widens to start 1, end 3 because B equals B. It stops because A
        /// differs from D, and it yields A B C and B D.
        /// </summary>
        public static IEnumerable<PolylineF> InternalCheckRückläufer(PolylineF pl)
        {
            var pts = pl.Points;
            int rückläuferStart = -1;
            // With two or fewer points there is no interior point to test.
            if (pts.Length <= 2)
            {
                yield return pl;
                yield break;
            }
            for (int i = 1; i < pts.Length - 1; i++)
            {
                int pp = i - 1;
                int np = i + 1;

                if (pts[pp] == pts[np])
                {
                    rückläuferStart = i;
                    break;
                }
            }
            if (rückläuferStart < 0)
            {
                yield return pl;
                yield break;
            }

            int start = rückläuferStart;
            int end = rückläuferStart;

            while (start > 0 && end < (pts.Length - 1)
                && pts[start - 1] == pts[end + 1])
            {
                start -= 1;
                end += 1;
            }

            // The mirrored part reaches the first point, so only the part from the turn onward is
            // kept; A B A gives B A. If the mirrored part also reaches the last point, this case
            // wins.
            if (start == 0)
            {
                var tail = pts.Skip(rückläuferStart).ToArray();
                yield return new PolylineF(tail);
            }
            else if (end == pts.Length - 1)
            {
                // The mirrored part reaches the last point, so only the part up to and including
                // the turn is kept.
                var head = pts.Take(rückläuferStart + 1).ToArray();
                yield return new PolylineF(head);
            }
            else
            {
                // Middle case: keeps the head up to the turn and the tail from the last mirrored
                // point, dropping the doubled section between them.
                var head = pts.Take(rückläuferStart + 1).ToArray();
                yield return new PolylineF(head);

                var tail = pts.Skip(end).ToArray();
                yield return new PolylineF(tail);
            }
        }
    }
}
