/*
 * Holds a native graphics pointer along with a managed Graphics, a DC2Graphics converter and two
 * handles. Release and Dispose(true) both tear the wrapper down the same way: ReleaseGraphics,
 * then clearing the pointer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriveVik.BrinoVik.GraphicsConversion;

namespace BriveVik.BrinoVik.GraphicsConversion
{
    /// <summary>
    /// Wrapper for unmanaged graphics on a device context.
    /// </summary>
    internal partial class MGraphicsOnDcWrapper : IDisposable
    {
        private unsafe BriveVik.BrinoVik.GraphicsConversion.IGraphics *m_pGraphics;
        private Graphics m_pMgdGraphics;
        private BriveVik.GDI.Interop.DC2Graphics m_pG2DC ;
        private IntPtr m_hdc;
        private IntPtr m_originalNativeGraphics;

        #region Public Methods

        public MGraphicsOnDcWrapper()
        {
        }

        private unsafe void Release()
        {
            ReleaseGraphics();
            m_pGraphics = null;
        }

        /// <summary>
        /// Releases the native graphics.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual unsafe void Dispose(bool disposing)
        {
            // With disposing false nothing is released, and no finalizer is shown that calls this.
            if (disposing)
            {
                ReleaseGraphics();
                m_pGraphics = null;
            }
        }

        /// <summary>
        /// Releases the native graphics.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization only after Dispose(true) has run keeps a finalizer from
            // repeating the release.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
