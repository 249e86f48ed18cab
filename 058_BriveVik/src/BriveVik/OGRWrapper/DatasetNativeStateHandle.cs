/*
 * Owns a pointer to a native dataset state block and frees it when the SafeHandle is released. A
 * zero pointer counts as invalid. ToNativeStatePointer hands out the typed pointer only while the
 * pointer is nonzero. ReleaseHandle destroys the state, frees its memory and then zeroes the
 * handle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using BriveVik.Common;
using BriveVik.Common.Logging;

namespace BriveVik.OGRWrapper
{
    internal partial class DatasetNativeStateHandle : SafeHandle
    {
        #region Construction

        /// <summary>
        /// Passing true for ownsHandle makes the runtime call ReleaseHandle on Dispose or
        /// finalization.
        /// </summary>
        protected DatasetNativeStateHandle()
            : base(IntPtr.Zero, true)
        {
        }

        #endregion

        #region Overridden Properties

        public override bool IsInvalid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var ret = handle == IntPtr.Zero;
                GC.KeepAlive(this);
                return ret;
            }
        }

        #endregion

        #region Methods

        public unsafe CDatasetNativeState* ToNativeStatePointer()
        {
            if (IsInvalid)
                throw new ObjectDisposedException("Native State");
            var ret = (CDatasetNativeState*)handle.ToPointer();
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                var p = ToNativeStatePointer();
                if (p != null)
                {
                    // Destroy has to run before Delete, because it works on the block that Delete
                    // frees.
                    NativeMethods.DestroyDatasetNativeState(p);
                    NativeMethods.Delete(p, (ulong)sizeof(CDatasetNativeState));
                }
            }
            // Once the handle is zeroed, IsInvalid is true, so any later ToNativeStatePointer call
            // throws ObjectDisposedException.
            handle = IntPtr.Zero;
            return true;
        }

        #endregion
    }
}
