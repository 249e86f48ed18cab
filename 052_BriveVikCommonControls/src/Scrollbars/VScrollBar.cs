/*
 * Exposes the WinForms vertical scroll bar through IScrollbar by forwarding each property and the
 * Scroll event to the inherited members, and stops it from taking focus.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Scrollbars
{
    public class VScrollBar : System.Windows.Forms.VScrollBar, IScrollbar
    {

        private const int WM_KEYDOWN = 256;     //0x0100
        private const int WM_SYSKEYDOWN = 260;  //0x0104
        private const int WM_KEYUP = 257;       //0x0101
        private const int WM_SYSKEYUP = 262;    //0x0106

        public VScrollBar()
        {
            // Clearing Selectable means the bar cannot become the focused control.
            SetStyle(ControlStyles.Selectable, false);
        }

        bool IScrollbar.Visible { get => Visible; set => Visible = value; }
        bool IScrollbar.Enabled { get => Enabled; set => Enabled = value; }
        int IScrollbar.Value { get => Value; set => Value = value; }
        int IScrollbar.LargeChange { get => LargeChange; set => LargeChange = value; }
        int IScrollbar.Maximum { get => Maximum; set => Maximum = value; }
        int IScrollbar.Minimum { get => Minimum; set => Minimum = value; }
        int IScrollbar.SmallChange { get => SmallChange; set => SmallChange = value; }

        event System.Windows.Forms.ScrollEventHandler IScrollbar.Scroll
        {
            // Handlers added through IScrollbar attach to the base Scroll event, so they fire for
            // the same scroll actions as direct subscribers.
            add { Scroll += value; }
            remove { Scroll -= value; }
        }
    }
}
