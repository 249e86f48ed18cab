/*
 * Treats a pen as displayable when it is solid or has round joins, and makes a dashed pen
 * displayable by switching its joins to round.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.OutputCorrection;

namespace BriveVik.Drawing.Winforms.OutputCorrection
{
    /// <summary>
    /// Korrektur-Vorgänge für die Output-Darstellung.
    /// </summary>
    internal class WFOutputCorrection : IOutputCorrection
    {
        /// <summary>
        /// Single shared instance; the private constructor prevents any other.
        /// </summary>
        public static WFOutputCorrection Instance { get; private set; } = new WFOutputCorrection();

        private WFOutputCorrection()
        {
        }

        /// <inheritdoc />
        public bool IsDisplayable(Pen p)
        {
            return p.DashStyle == DashStyle.Solid || p.LineJoin == LineJoin.Round;
        }

        /// <inheritdoc />
        public void MakeDisplayable(Pen p)
        {
            if (p.DashStyle != DashStyle.Solid)
            {
                p.LineJoin = LineJoin.Round;
            }
        }
    }
}
