/*
 * Holds a native projection pointer so the runtime releases it: a zero pointer counts as invalid,
 * and release passes any other pointer to proj_destroy.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using Im = BriveVik.Projection.Internal.ProjLocked;

namespace BriveVik.Projection {

    internal class ProjHandle : SafeHandle {

        public ProjHandle() : base(IntPtr.Zero, true) {
        }

        public override bool IsInvalid {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle() {
            if (!IsInvalid) {
                Im.proj_destroy(handle);
            }
            // Zeroing the field makes IsInvalid true afterwards, so a repeated release skips the
            // destroy call.
            handle = IntPtr.Zero;
            return true;
        }
    }
}
