/*
 * Lays a half-transparent white borderless window over another form's client area, inside that
 * form's padding, with a "no" cursor, to shadow it. An optional control is cut out of the window's
 * region so it stays visible. The constructor sizes the window once and subscribes to the owner's
 * LocationChanged and SizeChanged; Dispose removes both handlers. Each handler recomputes bounds
 * through AdjustSize. When the owner's WindowState differs from m_lastParentState, the
 * recomputation is handed to Deferrer instead, and AdjustSize records the new state afterwards.
 */
using BriveVik.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.PropertyView.Internal
{
    /// <summary>
    /// Provides a form that shadows its owner.
    /// </summary>
    public class Abdeckform : Form
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="visiblePart"></param>
        public Abdeckform(Form owner, Control visiblePart)
        {
            // visiblePart may be null; then no hole is cut and the whole client area is covered.
            if (owner == null) throw new ArgumentNullException();

            m_owner = owner;
            m_visiblePart = visiblePart;
            this.StartPosition = FormStartPosition.Manual;
            this.BackColor = Color.White;
            this.Opacity = 0.5d;                    
            this.FormBorderStyle = FormBorderStyle.None;
            this.Cursor = Cursors.No;
            this.ShowInTaskbar = false;

            // Seeds the state comparison the two handlers use before AdjustSize has run once.
            m_lastParentState = m_owner.WindowState;

            AdjustSize();

            m_owner.LocationChanged += new EventHandler(parent_LocationChanged);
            m_owner.SizeChanged += new EventHandler(parent_SizeChanged);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            m_owner.LocationChanged -= new EventHandler(
                parent_LocationChanged);
            m_owner.SizeChanged -= new EventHandler(parent_SizeChanged);

            base.Dispose(disposing);
        }

        private void parent_LocationChanged(object sender, EventArgs e)
        {
            if (m_owner.WindowState != m_lastParentState)
            {
                // If we're switching back from minimized to 
                // maximized or normal state, AdjustSize is called before
                // parent.ClientRectangle is reset. To fix this, I defer
                // the AdjustSize call until both LocationChanged and
                // ClientSizeChanged have fired.

                Deferrer.EnqueueDeferredAction(AdjustSize);
            }
            else
            {
                AdjustSize();
            }
        }

        private void parent_SizeChanged(object sender, EventArgs e)
        {
            // If the WindowState has changed on the main form,
            // location changed will be called after size changed, and 
            // we will handle it there
            if (m_owner.WindowState == m_lastParentState)
            {
                AdjustSize();
            }
        }

        private void AdjustSize()
        {            
            // While the owner is minimized, this form minimizes too and keeps its previous bounds
            // and region.
            if (m_owner.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Minimized;
                m_lastParentState = m_owner.WindowState;
                return;
            }


            Rectangle newBounds = m_owner.RectangleToScreen(
                m_owner.ClientRectangle);

            // Example: a client area at screen (100,50), 800x600, with a padding of 10 on every
            // side gives bounds (110,60), 780x580.
            newBounds.X += m_owner.Padding.Left;
            newBounds.Y += m_owner.Padding.Top;
            newBounds.Width -= m_owner.Padding.Horizontal;
            newBounds.Height -= m_owner.Padding.Vertical;
            
            Bounds = newBounds;
            // Restores the form after an earlier minimized pass.
            WindowState = FormWindowState.Normal;

            Rectangle clientRect = this.ClientRectangle;
            Region r = new Region(clientRect);

            if (m_visiblePart != null)
            {
                // The control's screen rectangle is converted into this form's client coordinates,
                // so it can be excluded from the region.
                Rectangle hole = m_visiblePart.RectangleToScreen(
                    m_visiblePart.ClientRectangle);
                hole = RectangleToClient(hole);
                r.Exclude(hole);
            }

            this.Region = r;
            // Later handlers compare against the state of this last adjustment.
            m_lastParentState = m_owner.WindowState;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams p = base.CreateParams;
                // Together with ShowWithoutActivation, these styles keep the shadow from taking
                // focus away from the owner.
                p.ExStyle |= WS_EX_NOACTIVATE;
                p.ExStyle |= WS_EX_TOOLWINDOW;
                return p;
            }
        }

        private Form m_owner;
        private Control m_visiblePart;
        private FormWindowState m_lastParentState;

        private const int WS_EX_NOACTIVATE = 0x8000000;
        private const int WS_EX_TOOLWINDOW = 128;
    }
}
