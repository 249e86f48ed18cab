/*
 * Paints the lock markers of one organigram node. The district lock icon sits near the right edge
 * of the node box. When a reference lock state is given, its icon sits on a white, gray-outlined
 * circle across the left edge. Shared type-editor instances draw both icons through PaintValue, at
 * squares computed from the node's drawing bounds.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.Aggregation.UI.TypeEditors;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView
{
    public partial class OrganigrammTreeView
    {
        public static class OrganigrammNodeHelper
        {
            /// <summary>
            /// Both editors are created once and reused by every call, so painting keeps no state
            /// per node.
            /// </summary>
            private static EMDistrictLockStatesEditor s_dlsEdit = new EMDistrictLockStatesEditor();
            private static EMReferenceLockStatesEditor s_rlsEdit = new EMReferenceLockStatesEditor();

            public static void DrawSperrungen(IGraphics g, Rectangle drawingBounds,
                DistrictLockStates distLockState, ReferenceLockStates refLockState)
            {
                s_dlsEdit.PaintValue(distLockState, g, GetDistrictLockRect(drawingBounds));                

                ReferenceLockStates rlsValue = refLockState;
                if (rlsValue != null)
                {
                    Rectangle rtRLSTarget = GetReferenceLockRect(drawingBounds);
                    // Grows the 10x10 icon square by 4 on each side into an 18x18 circle, so the
                    // badge rim shows around the reference icon.
                    rtRLSTarget.Inflate(4, 4);

                    // Anti-aliasing is wanted only for the badge. Restoring the saved state in
                    // finally keeps it from reaching later drawing, even if painting throws.
                    var savedState = g.Save();
                    try
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.FillEllipse(Brushes.White, rtRLSTarget);
                        g.DrawEllipse(Pens.DarkGray, rtRLSTarget);

                        s_rlsEdit.PaintValue(rlsValue, g, GetReferenceLockRect(drawingBounds));
                    }
                    finally
                    {
                        g.Restore(savedState);
                    }
                }
            }
            

            private static Rectangle GetReferenceLockRect(Rectangle rtBounds)
            {
                // The square starts 2 pixels left of the bounds and is centred vertically: for a
                // height of 20 the top moves down by (20-10)/2 = 5.
                int iSideLength = 10;
                return new Rectangle(rtBounds.Left - 2
                    , rtBounds.Top + (rtBounds.Height - iSideLength) / 2
                    , iSideLength
                    , iSideLength);
            }

            private static Rectangle GetDistrictLockRect(Rectangle rtBounds)
            {
                int iSideLength = 12;
                // Places a 12-pixel square 3*12/2 = 18 pixels in from the right edge, centred
                // vertically like the reference icon.
                return new Rectangle(rtBounds.Right - (3*iSideLength/2)
                    , rtBounds.Top + (rtBounds.Height - iSideLength) / 2
                    , iSideLength
                    , iSideLength);
            }
        }
    }
}
