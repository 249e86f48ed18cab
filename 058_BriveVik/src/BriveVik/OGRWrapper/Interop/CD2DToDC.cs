/*
 * Exposes a GDI device context taken from a Direct2D DC render target as a managed IGraphics.
 * GetGraphics creates a new DC2Graphics and hands it the handle returned by GetDC. It then
 * converts the result with the Winforms FromGDI extension. ReleaseGraphics detaches and disposes
 * that helper and clears the field before it calls ReleaseDC. The constructor starts both native
 * pointers and the helper as null.
 */
using System;
using System.Runtime.InteropServices;

using WinDrwa = BriveVik.Drawing.Winforms;

using BriveVik.GDI.Interop;
using BriveVik.Drawing.Interop;

namespace BriveVik.OGRWrapper.Interop
{
    /// <summary>
    /// Class to get a GDI DC from a D2D render target.
    /// </summary>
    internal partial class CD2DToDC
    {
        public unsafe CD2DToDC()
        {
            m_irt = (ID2D1GdiInteropRenderTarget*)IntPtr.Zero;
            m_hDC = (HDC__*)IntPtr.Zero;
            m_pDC2Grfx = null;
        }

        public unsafe BriveVik.Drawing.IGraphics GetGraphics(ID2D1DCRenderTarget* prt, CPoint ptRenderTargetOffset, tagXFORM* pXf)

        {
            m_pDC2Grfx = new DC2Graphics();
            var a = new IntPtr(GetDC(prt, ptRenderTargetOffset, pXf));
            return WinDrwa.Extensions.FromGDI(m_pDC2Grfx.GetGraphicsHDC(a));
        }

        public void ReleaseGraphics()
        {
            m_pDC2Grfx?.Detach();
            m_pDC2Grfx?.Dispose();
            m_pDC2Grfx = null;

            ReleaseDC();
        }

        /// <summary>
        /// Passes the message and COM error code to a COMException, then throws it wrapped in a
        /// Direct2DException.
        /// </summary>
        private void ThrowD2DException(string msg, int comErrorCode)
        {
            throw (new Direct2DException(new COMException(msg, comErrorCode)));
        }

        private unsafe ID2D1GdiInteropRenderTarget* m_irt;
        private unsafe HDC__* m_hDC;
        private DC2Graphics m_pDC2Grfx;
    }
}
