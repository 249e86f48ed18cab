/*
 * Exposes the WinForms horizontal scroll bar through IScrollbar, forwarding each interface
 * property and the Scroll event to the inherited members, and keeps the bar from taking input
 * focus.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Scrollbars
{
    public class HScrollBar : System.Windows.Forms.HScrollBar, IScrollbar
    {
        private const int WM_KEYDOWN = 256;     //0x0100
        private const int WM_SYSKEYDOWN = 260;  //0x0104
        private const int WM_KEYUP = 257;       //0x0101
        private const int WM_SYSKEYUP = 262;    //0x0106

        public HScrollBar()
        {
            // With Selectable off, clicking the bar does not move keyboard focus away from the
            // control that holds it.
            SetStyle(ControlStyles.Selectable, false);
        }

        /// <summary>
        /// Explicit implementations are reachable only through an IScrollbar reference, and they
        /// pass values straight to the base control unchanged.
        /// </summary>
        bool IScrollbar.Visible { get => Visible; set => Visible = value; }
        bool IScrollbar.Enabled { get => Enabled; set => Enabled = value; }
        int IScrollbar.Value { get => Value; set => Value = value; }
        int IScrollbar.LargeChange { get => LargeChange; set => LargeChange = value; }
        int IScrollbar.Maximum { get => Maximum; set => Maximum = value; }
        int IScrollbar.Minimum { get => Minimum; set => Minimum = value; }
        int IScrollbar.SmallChange { get => SmallChange; set => SmallChange = value; }

        event System.Windows.Forms.ScrollEventHandler IScrollbar.Scroll
        {
            add { Scroll += value; }
            remove { Scroll -= value; }
        }
    }
}
