/*
 * Lends the device context behind a GDI+ Graphics to GDI code and later hands it back. GetHDC
 * obtains the handle through GetDC and returns it. Detach runs from a direct call or from either
 * Dispose path, and the mode flags pick how it undoes the attachment: copying a memory DC's bitmap
 * into the Graphics' backing bitmap, writing back a HybridBitmap, or releasing the HDC to the
 * Graphics and restoring its clip. m_bMustDetach gates Detach, so its cleanup runs once per
 * attachment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using BriveVik.GDI;
using System.Security.Permissions;

namespace BriveVik.GDI.Interop
{
    public partial class Graphics2DC : IDisposable
    {
        public unsafe Graphics2DC()
        {
            m_hDC = null;
            m_ipHdc = IntPtr.Zero;
            m_bMustDetach = false;
            // int.MaxValue means no DC state was saved; Detach calls RestoreDC only for other
            // values.
            m_nSaveDcId = 2147483647;
            m_bBitmapMode = false;
            m_bHybridBitmapMode = false;
            m_hbmpPrev = null;
            m_hbmpSel = null;
        }

        private void DisposeManaged()
        {
            Detach();
        }

        private void DisposeUnmanaged()
        {
            Detach();
        }

        private unsafe HDC__* m_hDC;

        private IntPtr m_ipHdc;

        private IntPtr m_hRegion;

        private Graphics m_pGraphics;

        private Region m_pClipRegion;

        private bool m_bMustDetach;

        private int m_nSaveDcId;

        private bool m_bBitmapMode;

        private bool m_bHybridBitmapMode;

        private unsafe void* m_hbmpPrev;

        private unsafe HBITMAP__* m_hbmpSel;

        private HybridBitmap m_hybBmp;

        public unsafe void Detach()
        {
            // The flag is cleared at the end, so later calls do nothing until the next attachment.
            if (m_bMustDetach)
            {
                Module1.SelectClipRgn(m_hDC, null);
                if (m_pClipRegion != null && m_hRegion != IntPtr.Zero)
                {
                    m_pClipRegion.ReleaseHrgn(m_hRegion);
                    m_hRegion = IntPtr.Zero;
                }
                // Selecting stock objects pushes out whatever objects the borrowing code left
                // selected in the DC.
                Module1.SelectObject(m_hDC, Module1.GetStockObject(5));
                Module1.SelectObject(m_hDC, Module1.GetStockObject(7));
                Module1.SelectObject(m_hDC, Module1.GetStockObject(13));
                int nSaveDcId = m_nSaveDcId;
                if (nSaveDcId != 2147483647)
                {
                    Module1.RestoreDC(m_hDC, nSaveDcId);
                }
                m_hDC = null;
                if (m_bBitmapMode)
                {
                    // In bitmap mode the drawing went to a separate memory DC held in m_ipHdc. Its
                    // content is copied back at the backing bitmap's full size, from (0,0) to
                    // (0,0).
                    Bitmap backingBitmap = m_pGraphics.GetBackingBitmap();
                    HDC__* ptr = (HDC__*)m_ipHdc.ToPointer();
                    if (backingBitmap != null)
                    {
                        IntPtr hdc = m_pGraphics.GetHdc();
                        Module1.BitBlt((HDC__*)hdc.ToPointer(), 0, 0, backingBitmap.Width, backingBitmap.Height, ptr, 0, 0, 13369376u);
                        m_pGraphics.ReleaseHdc(hdc);
                    }
                    // The previous bitmap is selected back before the memory DC and the bitmap are
                    // deleted, because GDI does not delete a bitmap that is still selected into a
                    // DC.
                    Module1.SelectObject(ptr, m_hbmpPrev);
                    m_hbmpPrev = null;
                    Module1.DeleteDC(ptr);
                    m_ipHdc = IntPtr.Zero;
                    Module1.DeleteObject(m_hbmpSel);
                    m_hbmpSel = null;
                }
                else if (m_bHybridBitmapMode)
                {
                    HybridBitmap hybBmp = m_hybBmp;
                    if (hybBmp != null)
                    {
                        // The HybridBitmap's content is written back first, and only then is the
                        // bitmap disposed.
                        hybBmp.WriteBack();
                        HybridBitmap hybBmp2 = m_hybBmp;
                        if (hybBmp2 != null)
                        {
                            hybBmp2.Dispose();
                        }
                        m_hybBmp = null;
                    }
                }
                else
                {
                    // The HDC must go back to the Graphics before the clip is reassigned, since
                    // the Graphics refuses calls while its HDC is held out.
                    m_pGraphics.ReleaseHdc(m_ipHdc);
                    Region pClipRegion = m_pClipRegion;
                    if (pClipRegion != null)
                    {
                        m_pGraphics.Clip = pClipRegion;
                    }
                    // Only this branch drops the Graphics reference; the two bitmap modes keep it.
                    m_pGraphics = null;
                }
                m_pClipRegion = null;
                m_hDC = null;
                m_bMustDetach = false;
            }
        }

        public unsafe IntPtr GetHDC(Graphics g)
        {
            GetDC(g);
            IntPtr result = new IntPtr((void*)m_hDC);
            // Keeps this object reachable until m_hDC has been read, so a finalizer cannot run
            // Detach and clear the handle first.
            GC.KeepAlive(this);
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths end in Detach, through DisposeManaged or DisposeUnmanaged.
            if (disposing)
            {
                DisposeManaged();
                return;
            }
            DisposeUnmanaged();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
