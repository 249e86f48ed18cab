/*
 * A label that paints no background of its own, so whatever lies beneath shows through. Its window
 * gets the WS_EX_TRANSPARENT extended style, background painting is skipped, and double buffering
 * is turned off.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    public class NoBgLabel : Label
    {
        public NoBgLabel()
        {
            DoubleBuffered = false;
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.Opaque |
                ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.SupportsTransparentBackColor, false);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_TRANSPARENT = 0x20;
                var cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TRANSPARENT;
                return cp;
            }
        }

        /// <summary>
        /// Left empty on purpose, so the pixels beneath stay untouched when the text is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            return;
        }
    }
}
