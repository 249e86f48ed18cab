using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;

namespace System
{
    /// <summary>
    /// General purpose UI wizard related functions
    /// </summary>
    public static class WizardHelper
    {
        /// <summary>
        /// Centers window frm within its parent frame.
        /// 
        /// Call like "this.CenterParent()"
        /// </summary>
        public static void CenterParent(this Form frm)
        {
            if (frm == null)
                return;
            CenterParent(frm, frm.Owner);
        }

        /// <summary>
        /// Centers window frm within frame parent.
        /// </summary>
        /// <param name="frm">Window that is to be positioned within the parent frame</param>
        /// <param name="parent">Frame that serves as the 'outer' coordinate range.</param>
        public static void CenterParent(this Form frm, Form parent)
        {
            if (frm == null || parent == null)
                return;
            // The frame is placed so its center matches the parent's center, using integer halves.
            // A parent at 100 with width 400 and a frame 200 wide gives 200.
            int x = parent.Left + (parent.Width / 2);
            int y = parent.Top + (parent.Height / 2);
            frm.Location = new Point(x - (frm.Width / 2), y - (frm.Height / 2));
        }

        public static void ConnectHelp(this WizardDialog dlg, object helpForObject)
        {
            if (helpForObject == null || dlg == null)
                return;
            // Without a help attribute the dialog is left unchanged.
            LTHelpAttribute help = LTHelpAttribute.GetHelpAttribute(helpForObject);
            if (help != null)
                dlg.SetHelpProvider(help.HelpKeyword);
        }
    }
}
