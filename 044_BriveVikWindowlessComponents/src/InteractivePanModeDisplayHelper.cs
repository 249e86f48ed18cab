/*
 * Performs a translated redraw for interactive panning, but only when the host supports it.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;



namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// InteractivePanModeDisplayHelper
    /// </summary>
    public static class InteractivePanModeDisplayHelper
    {
        /// <summary>
        /// DrawTranslated
        /// </summary>
        public static bool DrawTranslated(IInteractiveWindowlessHost whc, int dx, int dy, int sx, int sy)
        {
            IInteractivePanModeDisplay ipmd = whc as IInteractivePanModeDisplay;

            // False tells the caller that nothing was drawn, so it must repaint normally.
            if (ipmd == null || ipmd.IsSupported() == false)
                return false;

            return ipmd.DrawTranslated(dx, dy, sx, sy);
        }
    }
}
