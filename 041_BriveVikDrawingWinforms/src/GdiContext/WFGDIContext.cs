/*
 * Obtains a native device context handle from the owner's GDI+ graphics and gives it back on
 * Release or Dispose. With transferState, a Graphics2DC helper obtains the handle and owns its
 * release; otherwise the handle comes straight from GetHdc and goes back through ReleaseHdc.
 */
using System;
using BriveVik.GDI.Interop;
using GGraphics = System.Drawing.Graphics;

namespace BriveVik.Drawing.Winforms.GdiContext
{
    /// <summary>
    /// WinForms-GDI-Context.
    /// </summary>
    internal class WFGDIContext : IGdiDeviceContext
    {
        /// <summary>
        /// The handle is acquired here, so each instance must be released or disposed.
        /// </summary>
        internal WFGDIContext(WFGraphics owner, bool transferState)
        {
            this.Owner = owner ?? throw new ArgumentNullException(nameof(owner));

            if (transferState)
            {
                this.Graphics2DC = new Graphics2DC();
                this.Hdc = this.Graphics2DC.GetHDC(owner.GdiplusGraphics);
            }
            else
            {
                this.Hdc = owner.GdiplusGraphics.GetHdc();
            }
        }

        public WFGraphics Owner { get; private set; }

        public IntPtr Hdc { get; private set; }

        /// <summary>
        /// Set only in the transferState case; Release uses it to choose how the handle is handed
        /// back.
        /// </summary>
        private Graphics2DC? Graphics2DC { get; set; }

        public void Release()
        {
            // The release has to match the way the HDC was obtained. After Release, Hdc is zero,
            // and a second Release does nothing.
            if (this.Graphics2DC != null)
            {
                this.Graphics2DC.Dispose();
                this.Graphics2DC = null;
            }
            else if (this.Hdc != IntPtr.Zero)
            {
                this.Owner.GdiplusGraphics.ReleaseHdc(this.Hdc);
            }

            this.Hdc = IntPtr.Zero;
        }

        public void Dispose()
        {
            this.Release();
        }
    }
}
