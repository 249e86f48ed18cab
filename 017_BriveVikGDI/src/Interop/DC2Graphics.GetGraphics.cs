using System;
using System.Drawing;

namespace BriveVik.GDI.Interop
{
    public partial class DC2Graphics
    {
        /// <summary>
        /// A Graphics on the device context. The context's state is saved first, so Detach can
        /// restore it after GDI+ has drawn; the context's own clip region limits the drawing.
        /// </summary>
        private unsafe Graphics GetGraphics(HDC__* hdc)
        {
            if (hdc == null)
            {
                throw new ArgumentNullException(nameof(hdc));
            }
            m_hDC = hdc;
            int nSavedDC = Module1.SaveDC(hdc);
            m_nSavedDC = nSavedDC != 0 ? nSavedDC : -2;
            m_pGraphics = Graphics.FromHdc(new IntPtr(hdc));
            m_bDisposed = false;
            return m_pGraphics;
        }
    }
}
