/*
 * Holds the native state pointer of a data source creator and releases it through SafeHandle. A
 * zero pointer is the invalid state. ToCOGRDataSourceCreatorNativeState casts the pointer and
 * throws ObjectDisposedException if the pointer is zero. ReleaseHandle first destroys the state
 * and then frees its memory with the struct's size. Afterwards the handle is set to zero, and
 * IsInvalid stays true from then on.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using BriveVik.Common;
using BriveVik.Common.Logging;

namespace BriveVik.OGRWrapper
{
    internal partial class OGRDataSourceCreatorNativeStateHandle : SafeHandle
    {
        #region Construction

        /// <summary>
        /// Because ownsHandle is true, the runtime calls ReleaseHandle once the handle is disposed
        /// or finalized.
        /// </summary>
        protected OGRDataSourceCreatorNativeStateHandle()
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

        public unsafe COGRDataSourceCreatorNativeState* ToCOGRDataSourceCreatorNativeState()
        {
            if (IsInvalid)
                throw new ObjectDisposedException("Native State");
            var ret = (COGRDataSourceCreatorNativeState*)handle.ToPointer();
            GC.KeepAlive(this);
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                var p = ToCOGRDataSourceCreatorNativeState();
                if (p != null)
                {
                    // The destroy call comes first, because the following Delete releases the
                    // memory it works on.
                    NativeMethods.DestroyDataSourceCreatorNativeState(p);
                    NativeMethods.Delete(p, (ulong)sizeof(COGRDataSourceCreatorNativeState));
                }
            }
            // After zeroing, GetState-style callers see an invalid handle and throw.
            handle = IntPtr.Zero;
            return true;
        }

        #endregion
    }
}
