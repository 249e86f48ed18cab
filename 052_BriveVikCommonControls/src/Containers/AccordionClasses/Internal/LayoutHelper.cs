/*
 * Decides whether a control already shows its own border, by its type, by its window style, or
 * through a single Fill-docked child.
 */
using System.Windows.Forms;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.Containers.AccordionClasses.Internal
{
	using PropertyGrid = System.Windows.Forms.PropertyGrid;

    internal static class LayoutHelper
    {
        private const int GWL_STYLE = -16;

        private const int GWL_EXSTYLE = -20;

        private const uint WS_BORDER = 0x00800000;

        private const uint WS_EX_CLIENTEDGE = 0x00000200;

        public static bool HasBorder(Control c)
        {
            // PropertyGrid always counts as bordered; UserControl and Panel go by BorderStyle.
            if (c is PropertyGrid)
            {
                return true;
            }

            var uc = c as UserControl;
            if (uc != null)
            {
                return uc.BorderStyle != BorderStyle.None;
            }

            var p = c as Panel;
            if (p != null)
            {
                return p.BorderStyle != BorderStyle.None;
            }

            // Other controls are checked for WS_BORDER in the window style and WS_EX_CLIENTEDGE in
            // the extended style; reading Handle creates the window if it does not exist yet.
            var l = Win32.GetWindowLong(c.Handle, GWL_STYLE);
            if ((l & WS_BORDER) == WS_BORDER)
            {
                return true;
            }

            l = Win32.GetWindowLong(c.Handle, GWL_EXSTYLE);
            if ((l & WS_EX_CLIENTEDGE) == WS_EX_CLIENTEDGE)
            {
                return true;
            }

            // A control with exactly one Fill-docked child takes that child's answer.
            if (c.Controls.Count == 1 && c.Controls[0].Dock == DockStyle.Fill)
            {
                return HasBorder(c.Controls[0]);
            }

            return false;
        }
    }
}
