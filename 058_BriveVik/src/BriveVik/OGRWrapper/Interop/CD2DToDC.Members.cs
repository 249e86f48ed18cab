using System;
using BriveVik.Drawing.Interop;

namespace BriveVik.OGRWrapper.Interop
{
    partial class CD2DToDC
    {
        /// <summary>
        /// GDI-Gerätekontext eines Direct2D-Ziels. Direct2D gibt es nur unter Windows.
        /// </summary>
        private unsafe HDC__* GetDC(ID2D1DCRenderTarget* prt, CPoint ptRenderTargetOffset, tagXFORM* pXf)
        {
            throw new PlatformNotSupportedException("Direct2D ist nur unter Windows verfügbar.");
        }

        /// <summary>
        /// Gibt den mit GetDC geholten Gerätekontext zurück; ohne Direct2D ist keiner geholt.
        /// </summary>
        private unsafe void ReleaseDC()
        {
            m_hDC = null;
            m_irt = null;
        }
    }
}
