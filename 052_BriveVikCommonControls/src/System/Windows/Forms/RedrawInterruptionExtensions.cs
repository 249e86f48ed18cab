using BriveVik.Common.Controls.Containers;

namespace System.Windows.Forms
{
    /// <summary>
    /// Provides extensions to System.Windows.Forms.Control to inhibit drawing on the client area
    /// of the control during some operation, i.e. making local modifications to the Contents
    /// and preventing the user from seeing these changes until the change is complete.
    /// </summary>
    public static class RedrawInterruptionExtensions
    {

        /// <summary>
        /// Stops drawing on c.
        /// </summary>
        public static void SuspendDrawing(this Control c)
        {
            if (c == null || c.IsDisposed || !c.IsHandleCreated)
                return;

            RedrawInterruption.SuspendDrawing(c);
        }

        /// <summary>
        /// Resumes drawing on c, refreshing it if <paramref name="refresh"/> is true.
        /// </summary>
        public static void ResumeDrawing(this Control c, bool refresh = true)
        {
            if (c == null || c.IsDisposed || !c.IsHandleCreated)
                return;

            RedrawInterruption.ResumeDrawing(c, refresh);
        }

        /// <summary>
        /// Turns drawing of c off (false) or on again (true), without a refresh.
        /// </summary>
        public static void SetRedraw(this Control c, bool value)
        {
            if (c == null || c.IsDisposed || !c.IsHandleCreated)
                return;

            RedrawInterruption.SetRedraw(c, value);
        }
    }
}
