/*
 * Shows a tooltip for the spot under a resting mouse pointer. Each move to a new pixel records the
 * position and hides any open tooltip. A hover then asks the host, through a GetTooltips message,
 * for the texts at that point and shows them joined into one block next to the pointer. Paint
 * events, key events, gesture events and all other mouse events are ignored.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
    public class TooltipMode : BaseMouseMode
    {
        ToolTip m_toolTip;

        public TooltipMode(WindowlessHostControl control) : base(control)
        {
            CreateTooltip();
        }

        void CreateTooltip()
        {
            m_toolTip = new ToolTip();
            m_toolTip.InitialDelay = 1000;
        }

        Point m_ptLast = Point.Empty;
        PointF m_fptLast = PointF.Empty;

        /// <summary>
        /// Static, so the first failure is traced once for all TooltipMode instances and later
        /// failures are not traced.
        /// </summary>
        static bool s_bTracedError;

        /// <summary>
        /// Returns null when there is no host, no tooltip text or any exception. Otherwise it
        /// returns the texts with underscore lines between them.
        /// </summary>
        string GetTooltipText()
        {
            try
            {
                if (Host == null)
                    return null;
                TooltipEventArgsF e = new TooltipEventArgsF();
                e.Point = m_ptLast;
                Host.SendMessage(MessageTypes.GetTooltips, e, m_ptLast);
                if (e.Tooltips.Count() == 0)
                    return null;
                // The separator is a quarter longer than the longest line, with a minimum of 30: a
                // longest line of 40 characters gives 50, and one of 20 gives 25 and so 30.
                int max = Math.Max((MaxLineLen(e.Tooltips) * 5) / 4, 30);
                StringBuilder sb = new StringBuilder();
                foreach (string s in e.Tooltips)
                {
                    if (sb.Length > 0)
                        sb.AppendLine(new string('_', max));
                    // A trailing CRLF is dropped because AppendLine adds its own line break, which
                    // would otherwise leave a blank line.
                    if (s.EndsWith("\r\n"))
                        sb.AppendLine(s.Substring(0, s.Length - 2));
                    else
                        sb.AppendLine(s);
                }
                return sb.ToString();
            }
            catch (Exception x)
            {
                if (!s_bTracedError)
                    TraceHelper.TraceError(x, true);
                s_bTracedError = true;
                return null;
            }
        }

        static int MaxLineLen(IEnumerable<string> texts)
        {
            int max = 0;
            foreach (string text in texts)
            {
                // Splitting on both CR and LF yields empty parts for CRLF pairs, which don't
                // change the maximum.
                foreach (string s in text.Split('\n', '\r'))
                    max = Math.Max(max, s.Length);
            }
            return max;
        }


        void ShowTooltip()
        {
            string text = GetTooltipText();
            if (!string.IsNullOrWhiteSpace(text))
            {
                Point pt = m_ptLast;
                // Placed 10 pixels right of and below the pointer; the tooltip stays for up to 30
                // seconds.
                pt.X += 10; pt.Y += 10;
                m_toolTip.Show(text, Host, pt.ToGDI(), 30000);
            }
        }

        void HideTooltip()
        {
            m_toolTip.Hide(Host);
        }

        protected override void OnMouseDown(MouseEventArgsF e)
        {
            // Not handled.
        }

        protected override void OnMouseDrag(MouseEventArgsF e)
        {
        }

        protected override void OnMouseMove(MouseEventArgsF e)
        {
            Point ptEvent = e.MouseEventArgs.Location.FromGDI();
            // Repeated events at the same pixel are ignored so they don't hide a visible tooltip.
            if (ptEvent == m_ptLast)
                return;
            m_ptLast = ptEvent;
            m_fptLast = e.Point;
            HideTooltip();
        }

        protected override void OnMouseUp(MouseEventArgsF e)
        {
        }

        protected override void OnMouseDoubleClick(MouseEventArgsF e)
        {
        }

        protected override void OnMouseHover(MouseEventArgsF e)
        {
            ShowTooltip();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnKeyPress(KeyPressEventArgsF e)
        {
        }

        protected override void OnKeyUp(KeyEventArgsF e)
        {
        }

        protected override void OnKeyDown(KeyEventArgsF e)
        {
        }

        protected override void OnGestureNotify(GestureNotifyEventArgsF e)
        {
        }

        public override Cursor Cursor
        {
            get { return Cursor.Current; }
        }
    }
}
