using System.Reflection;
using System.Windows.Forms;

namespace BriveVik.Common.Help.HelpEvent
{
    /// <summary>
    /// Raises the help request of a control as if F1 had been pressed, so its HelpRequested
    /// handlers (and those of its parents) run.
    /// </summary>
    public static class HelpEventSupport
    {
        private static readonly MethodInfo s_onHelpRequested =
            typeof(Control).GetMethod("OnHelpRequested", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// With useMousePosition the request is located at the mouse, otherwise at the control's
        /// centre.
        /// </summary>
        public static void GenerateHelpEvent(Control control, bool useMousePosition)
        {
            if (control == null || control.IsDisposed)
                return;
            var pt = useMousePosition
                ? Control.MousePosition
                : control.PointToScreen(new System.Drawing.Point(control.Width / 2, control.Height / 2));
            var hevent = new HelpEventArgs(pt);
            s_onHelpRequested.Invoke(control, new object[] { hevent });
        }
    }
}
