/*
 * Holds a Direct2D DC render target pointer, a Graphics2DC helper, a device context handle and a
 * clip rectangle. The constructor nulls the pointers and the helper, and GetClip returns the
 * stored clip rectangle.
 */
using System;

using BriveVik.GDI.Interop;

namespace BriveVik.OGRWrapper.Interop
{
    internal class CGraphicsToD2D
    {
        public unsafe CGraphicsToD2D()
        {
            m_pRt = (ID2D1DCRenderTarget*)IntPtr.Zero;
            m_pG2dc = null;
            m_hDC = (HDC__*)IntPtr.Zero;
        }

        public BriveVik.Drawing.Rectangle GetClip()
        {
            return m_rtClip;
        }

        private unsafe ID2D1DCRenderTarget* m_pRt;
        private Graphics2DC m_pG2dc;
        private unsafe HDC__* m_hDC;
        private BriveVik.Drawing.Rectangle m_rtClip;
    }
}
