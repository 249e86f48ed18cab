/*
 * Builds the four control points of a cubic Bezier between two points, bent sideways by an angle.
 * It hit-tests a point against that curve, a straight line, or, for identical endpoints, a box
 * above the point. Both control points share one sideways offset, so the curve bows to a single
 * side.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;

namespace BriveVik.Maps.Analysis.Common.Internal
{
    /// <summary>
    /// Klasse zur Berechnung der Bezierpunkte
    /// </summary>
    public static class BezierHelper
    {
        public static PointF[] GetBezierPoints(PointF ptFrom, PointF ptTo, bool bPosAusgangswinkel, float fAusgangsWinkel)
        {
            PointF[] pts = new PointF[4];

            // Pts zuweisen
            // pt from   = von
            // pt to     = nach
            pts[0] = ptFrom;
            pts[3] = ptTo;

            float fFaktor = (bPosAusgangswinkel) ? 1 : -1;      // 1 = Linksdrehung | -1 = Rechtsdrehung
            // Normalises the angle so 45 gives factor 1 and 90 gives 2, with the sign from the
            // direction; 0 puts both control points on the chord.
            float fFaktorWinkel = fFaktor * fAusgangsWinkel / 45.0f;

            // 1. und 2. Bezierpunkt ausrechnen
            VectorF vectA = new VectorF(ptFrom, ptTo);
            // The transposed chord with X negated gives the sideways direction; its length scales
            // with the chord, so longer connections bow proportionally more.
            VectorF vectB = vectA.GetTransponiert();
            vectB.X = vectB.X * -1;

            // Control points sit 0.4 of the chord in from each end; e.g. a chord of 10 places them
            // 4 from start and end before the sideways shift.
            vectA = vectA * 0.4f;
            vectB = vectB * 0.4f * fFaktorWinkel;

            pts[1] = ptFrom + vectA;
            pts[1] = pts[1] + vectB;

            pts[2] = ptTo - vectA;
            pts[2] = pts[2] + vectB;

            return pts;
        }

        /// <summary>
        /// Trifft der Punkt auf die Linie zwischen den gegebenen Punkten?
        /// </summary>
        public static bool PointNearLine(PointF ptFrom, PointF ptTo, PointF ptTest, float fToleranz, float size, float fAusgangsWinkel)
        {
            float width = Math.Max(fToleranz, size);
            // Identical endpoints form no line, so the hit zone becomes a box above the point:
            // e.g. size 2 and tolerance 5 give width 14, so X must be within 7 and Y strictly
            // smaller by less than 14.
            if (ptFrom == ptTo)
            {
                width = Math.Max(fToleranz, 7F * size);
                return (Math.Abs(ptTest.X - ptFrom.X) < width / 2f) && (ptTest.Y < ptFrom.Y && Math.Abs(ptTest.Y - ptFrom.Y) < width);
            }
            else
            {
                LineF test = new LineF(ptFrom, ptTo);

                if (fAusgangsWinkel == 0) // Gerade
                {
                    return test.PointNearLine(ptTest, width);
                }
                else // Bezier
                {
                    // The curve is rebuilt with bPosAusgangswinkel false, giving sign factor -1.
                    PointF[] ptsFeste = GetBezierPoints(ptFrom, ptTo, false, fAusgangsWinkel);
                    bool bHit = CubicBezierCurveF.HitTest(ptsFeste, ptTest, width, 10);
                    return bHit;
                }
            }
        }
    }
}
