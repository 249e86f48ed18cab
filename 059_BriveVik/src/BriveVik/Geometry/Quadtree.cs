using BriveVik.Drawing;
using BriveVik.Geometry.Interop;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Wrapper class that represents the unmanaged "QuadtreeFNativeState" struct.
    /// </summary>
    internal partial class QuadtreeNativeStateHandle : SafeHandle {
        /// <summary>
        /// Gibt den Wert von <see>System.Runtime.InteropServices.SafeHandle IsInvalid</see> zurück.
        /// </summary>
        public override bool IsInvalid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // IntPtr.Zero is the only invalid value; ReleaseHandle resets the handle to it.
                bool invalid = this.handle == IntPtr.Zero;
                GC.KeepAlive(this);

                return invalid;
            }
        }
        /// <summary>
        /// Casts the handle to a pointer to <see qref="QuadtreeFNativeState" />.
        /// </summary>
        public unsafe QuadtreeFNativeState* ToQuadtreeFNativeState()
        {
            if (this.IsInvalid) {
                throw new ObjectDisposedException("pQuadtree");
            }
            void* pointer = this.handle.ToPointer();
            GC.KeepAlive(this);

            return (QuadtreeFNativeState*)pointer;
        }

        /// <summary>
        /// Releases the native resources.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool ReleaseHandle() {
            // The native state is torn down first, then its 24-byte block is freed. Both steps are
            // skipped if the handle is already invalid.
            if (!this.IsInvalid) {
                QuadtreeFNativeState* pState = this.ToQuadtreeFNativeState();
                if (pState != null) {
                    Module1.rs(pState);
                    Module1.delete((void*)pState, 24uL);
                }
            }

            // The handle is reset on every path, so a second release does nothing.
            this.handle = IntPtr.Zero;
            return true;
        }
    }
    /// <summary>
    /// Represents a quadtree indexer working with a given unmanaged C++ CFQuadtreeF library.
    /// </summary>
    public partial class QuadtreeF : IDisposable
    {
        readonly QuadtreeNativeStateHandle m_nativeState;

        private IQuadtreeFGeometryInformationProvider m_geomProvider;

        private unsafe void CheckUnmanaged() {
            this.GetNativeState(true);
        }
        private void Init() {

        }
        unsafe QuadtreeFNativeState* GetNativeState([MarshalAs(UnmanagedType.U1)]bool throwIfInvalid) {
            QuadtreeFNativeState* ret;
            // With throwIfInvalid false, an invalid handle still throws, because
            // ToQuadtreeFNativeState checks it itself.
            if (throwIfInvalid && this.m_nativeState.IsInvalid) {
                throw new ObjectDisposedException("QuadtreeF");
            }
            ret = this.m_nativeState.ToQuadtreeFNativeState();
            if (throwIfInvalid && ret == null) {
                throw new ObjectDisposedException("QuadtreeF");
            }
            GC.KeepAlive(this);
            return ret;
        }
        #region IDisposable-Implementierung

        /// <summary>
        /// Finalizer
        /// </summary>
        ~QuadtreeF() {
            this.Dispose(false);

        }

        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// IDisposable-Funktion: gibt alle resourcen der Klasse frei
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            if (A_0) {
                try {
                } finally {
                    // Disposing the SafeHandle releases the native state. The finalizer path does
                    // nothing here because the SafeHandle has its own finalization.
                    this.m_nativeState.Dispose();
                }
            }
        }
        #endregion
        #region Value-Operatoren

        #endregion

        #region Value-Accessors

        #endregion


        #region Öffentliche Methoden
        /// <summary>
        /// Interface, über das QuadtreeF die Geometrieinformationen zu einem Schlüssel abruft.
        /// </summary>
        [Description("Interface, über das QuadtreeF die Geometrieinformationen zu einem Schlüssel abruft.")]
        public IQuadtreeFGeometryInformationProvider GeometryInformationProvider
        {
            get
            {
                return m_geomProvider;
            }
            set
            {
                m_geomProvider = value;
            }
        }

        /// <summary>
        /// Löscht alle Objekte
        /// </summary>
        [Description("Löscht alle Objekte")]
        public unsafe void Clear() {
            this.GetNativeState(true);
            // The first 8 bytes of the native state are read as a long and passed on.
            // GetNativeState(true) is called twice; each call throws if the state is disposed.
            Module1.adb((CFQuadtree*)*(long*)this.GetNativeState(true));
            GC.KeepAlive(this);
        }


        #endregion

        #region Protected-Helper

        #endregion
    }
}
