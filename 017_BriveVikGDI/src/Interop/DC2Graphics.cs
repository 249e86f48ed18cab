/*
 * Wraps a raw GDI device-context handle in a GDI+ Graphics and later takes that pairing apart. A
 * caller passes in a handle through GetGraphicsHDC, which records it and builds the Graphics, and
 * can read the Graphics back with GetUsedGraphics. Detach is reached directly or through either
 * Dispose path; it frees the Graphics and the clip region and restores the DC's saved state.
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
    public partial class DC2Graphics : IDisposable
    {
        public unsafe DC2Graphics()
        {
            m_hDC = null;
            m_pGraphics = null;
            m_nSavedDC = -2;
            m_bDisposed = false;
            m_bOwnsDC = false;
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

        private Graphics m_pGraphics;

        private Region m_pRgnClip;

        private IntPtr m_hrgnClip;

        /// <summary>
        /// A value of -2 means no DC state was saved, so Detach skips RestoreDC; any other value is
        /// passed to RestoreDC to bring the DC back.
        /// </summary>
        private int m_nSavedDC;

        private bool m_bDisposed;

        private bool m_bOwnsDC;

        /// <summary>
        /// Each step clears or resets what it frees, so a second call finds nothing to release and
        /// only resets the flags again.
        /// </summary>
        public unsafe void Detach()
        {
            if (m_pGraphics != null)
            {
                m_pGraphics.Dispose();
                m_pGraphics = null;
            }
            if (m_pRgnClip != null)
            {
                // The HRGN is handed back to the Region before the Region is disposed, and the
                // handle itself is deleted afterwards with DeleteObject.
                m_pRgnClip.ReleaseHrgn(m_hrgnClip);
                if (m_pRgnClip != null)
                {
                    m_pRgnClip.Dispose();
                }
                m_pRgnClip = null;
                Module1.DeleteObject(m_hrgnClip.ToPointer());
                m_hrgnClip = IntPtr.Zero;
            }
            if (m_hDC != null)
            {
                int nSavedDC = m_nSavedDC;
                if (nSavedDC != -2)
                {
                    Module1.RestoreDC(m_hDC, nSavedDC);
                }
            }
            // The handle is cleared even when no state was restored, so GetUsedGraphics and later
            // calls see a detached object.
            m_hDC = null;
            m_nSavedDC = -2;
            m_bDisposed = true;
        }

        public unsafe Graphics GetGraphicsHDC(IntPtr ip)
        {
            void* value = ip.ToPointer();
            // The handle is recorded before GetGraphics runs so that Detach can later restore
            // saved state on this same DC.
            m_hDC = (HDC__*)value;
            m_bOwnsDC = true;
            return GetGraphics((HDC__*)value);
        }

        public Graphics GetUsedGraphics()
        {
            // Returns null before a handle is attached and after Detach.
            return m_pGraphics;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Detach();
                return;
            }
            Detach();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
