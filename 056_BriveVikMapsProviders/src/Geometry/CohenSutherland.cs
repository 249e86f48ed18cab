#region Using Directives

using BriveVik.Drawing;

#endregion Using Directives

namespace BriveVik.Maps.Providers.Geometry
{
    /// <summary>
    /// Implementation of the Cohen Sutherland Line Clipper
    /// http://en.wikipedia.org/wiki/Cohen-Sutherland
    /// </summary>
    public class CohenSutherland
    {
        #region Private Constants

        // bitfields for outcodes
        private const byte INSIDE = 0;
        /// <summary>
        /// Each side is its own bit, so a corner region such as above-left has two bits set (9),
        /// and a single AND of two codes tests for a shared outside side.
        /// </summary>
        private const byte LEFT = 1;
        private const byte RIGHT = 2;
        private const byte BOTTOM = 4;
        private const byte TOP = 8;

        #endregion Private Constants

        #region Private Methods

        // Compute the bit code for a point (x, y) using the clip bounded
        // diagonally by (xmin, ymin), and (xmax, ymax)
        // ASSUMPTION: xmax >= xmin, ymax >= ymin
        private static byte ComputeOutCode(RectangleF extents, double x, double y)
        {
            byte code = INSIDE;
            // initialised as being inside of clip window

            if (x < extents.Left) // to the left of clip window
                code |= LEFT;
            else if (x > extents.Right) // to the right of clip window
                code |= RIGHT;
            // Bottom is taken as the smaller y and Top as the larger, so the rectangle must have
            // Top >= Bottom for these codes to be right.
            if (y < extents.Bottom) // below the clip window
                code |= BOTTOM;
            else if (y > extents.Top) // above the clip window
                code |= TOP;

            return code;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Cohen-Sutherland clipping algorithm clips a line to a rectangular clip window.
        /// </summary>
        /// <param name="extents">Rectangle to clip to</param>
        /// <param name="p0">Point 1</param>
        /// <param name="p1">Point 2</param>
        /// <returns>True if line is clipped to the rectangle . p0 and p1 are then set to the points where the clip borders and the line intersect.
        /// False, no common area was found. p0 and p1 are unchanged.</returns>
        public static bool CohenSutherlandLineClip(RectangleF extents, ref PointF p0, ref PointF p1)
        {
            // The work is done in doubles and the points are only written back at the end, so a
            // rejected line leaves p0 and p1 as they were.
            double x0 = p0.X;
            double y0 = p0.Y;
            double x1 = p1.X;
            double y1 = p1.Y;

            // compute outcodes for P0, P1, and whatever point lies outside the clip rectangle
            byte outcode0 = ComputeOutCode(extents, x0, y0);
            byte outcode1 = ComputeOutCode(extents, x1, y1);
            bool bResult = false;

            // Each pass moves one outside endpoint onto a clip edge, which clears at least one of
            // its bits, so the loop ends after a few passes.
            while (true)
            {
                // Both codes are zero: the whole segment, or what is left of it, lies inside.
                if ((outcode0 | outcode1) == 0) // Bitwise OR is 0. Trivially accept and get out of loop
                {
                    bResult = true;
                    break;
                }
                else if ((outcode0 & outcode1) != 0) // Bitwise AND is not 0. (implies both end points are in the same region outside the window). Reject and get out of loop
                {
                    bResult = false;
                    break;
                }

                // A zero divisor cannot happen here: a TOP or BOTTOM bit on only one endpoint
                // means y0 and y1 differ, and the same holds for x on the RIGHT or LEFT bits.
                double x, y;

                // failed both tests, so calculate the line segment to clip
                // from an outside point to an intersection with clip edge
                // At least one endpoint is outside the clip rectangle; pick it.
                byte outcodeOut = outcode0 != 0 ? outcode0 : outcode1;
                // Now find the intersection point;
                if ((outcodeOut & TOP) != 0)
                {
                    // point is above the clip rectangle
                    x = x0 + (x1 - x0) * (extents.Top - y0) / (y1 - y0);
                    y = extents.Top;
                }
                else if ((outcodeOut & BOTTOM) != 0)
                {
                    // point is below the clip rectangle
                    x = x0 + (x1 - x0) * (extents.Bottom - y0) / (y1 - y0);
                    y = extents.Bottom;
                }
                else if ((outcodeOut & RIGHT) != 0)
                {
                    // point is to the right of clip rectangle
                    y = y0 + (y1 - y0) * (extents.Right - x0) / (x1 - x0);
                    x = extents.Right;
                }
                else if ((outcodeOut & LEFT) != 0)
                {
                    // point is to the left of clip rectangle
                    y = y0 + (y1 - y0) * (extents.Left - x0) / (x1 - x0);
                    x = extents.Left;
                }
                else
                {
                    // This branch is never reached, because outcodeOut is not zero here.
                    x = y = double.NaN;
                }

                // Now we move outside point to intersection point to clip
                // and get ready for next pass.
                if (outcodeOut == outcode0)
                {
                    x0 = x;
                    y0 = y;
                    outcode0 = ComputeOutCode(extents, x0, y0);
                }
                else
                {
                    x1 = x;
                    y1 = y;
                    outcode1 = ComputeOutCode(extents, x1, y1);
                }

                // The flag is also set by the clip steps, but the only way out of the loop without
                // an accept is the reject branch, which leaves the flag false before the first
                // clip and after a later one alike.
                bResult = true;
            }

            if (!bResult)
                return false;

            // Precision is lost here because the doubles are narrowed back to float.
            p0 = new PointF((float)x0, (float)y0);
            p1 = new PointF((float)x1, (float)y1);
            return true;
        }

        #endregion Public Methods
    }
}
