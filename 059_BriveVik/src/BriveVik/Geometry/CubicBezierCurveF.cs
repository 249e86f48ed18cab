/*
 * Evaluates a cubic Bezier curve given as four control points, using only indexes 0 to 3 of the
 * array. GetPoint computes a position from the Bernstein weights, GetDirection derives a tangent
 * angle from two nearby GetPoint samples, and HitTest walks the curve as straight segments whose
 * end points come from GetPoint.
 */
using BriveVik.Drawing;

using System;

namespace BriveVik.Geometry
{
        public class CubicBezierCurveF
    {
          public static PointF GetPoint(PointF[] ptsBezier, float t)
          {
            PointF ptRet = new PointF();

            double ax, bx, cx, dx, ay, by, cy, dy;
            double t2;

            // t2 is 1 - t; for t = 0.5 the weights of the four points come out as 0.125, 0.375,
            // 0.375 and 0.125, so the result is their weighted average.
            t2 = 1 - t;
            ax = Math.Pow(t2, 3) * ptsBezier[0].X;
            bx = Math.Pow(t2, 2) * (t * 3.0) * ptsBezier[1].X;
            cx = Math.Pow(t, 2) * 3 * t2 * ptsBezier[2].X;
            dx = Math.Pow(t, 3) * ptsBezier[3].X;
            ptRet.X = (float)(ax + bx + cx + dx);
            ay = Math.Pow(t2, 3) * ptsBezier[0].Y;
            by = Math.Pow(t2, 2) * (t * 3.0) * ptsBezier[1].Y;
            cy = Math.Pow(t, 2) * 3 * t2 * ptsBezier[2].Y;
            dy = Math.Pow(t, 3) * ptsBezier[3].Y;
            ptRet.Y = (float)(ay + by + cy + dy);
            return ptRet;
          }
          public static float GetDirection(PointF[] ptsBezier, float t)
          {
            // Samples 0.001 on each side of t, so at the curve's ends the polynomial is evaluated
            // slightly outside 0..1; the result is in degrees, from -180 to 180 as Atan2 returns
            // it.
            PointF pt1 = GetPoint(ptsBezier, t - 0.001f);
            PointF pt2 = GetPoint(ptsBezier, t + 0.001f);
            double dy = ((double)pt2.Y - pt1.Y);
            double dx = ((double)pt2.X - pt1.X);
            return (float)(System.Math.Atan2(dy, dx) * 180 / System.Math.PI);
         }

          /// <summary>
          /// Liegt pt naeher als fToleranz an der Kurve? The curve is followed as nSegments straight
          /// pieces.
          /// </summary>
          public static bool HitTest(PointF[] ptsBezier, PointF pt, float fToleranz, int nSegments)
          {
            if (nSegments < 1) nSegments = 1;
            PointF ptPrev = GetPoint(ptsBezier, 0f);
            for (int i = 1; i <= nSegments; i++)
            {
              PointF ptNext = GetPoint(ptsBezier, (float)i / nSegments);
              if (new LineF(ptPrev, ptNext).PointNearLine(pt, fToleranz))
                return true;
              ptPrev = ptNext;
            }
            return false;
          }
    }
}
