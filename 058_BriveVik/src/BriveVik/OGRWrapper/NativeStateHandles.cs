/*
 * Wraps native state pointers in SafeHandle-style classes so each state is released when its
 * handle is disposed or finalized. The constructors adopt an already allocated pointer. The
 * feature-info handle also owns a cloned OGR feature inside its state and frees that feature
 * before the state itself.
 */
using System;

namespace BriveVik.OGRWrapper
{
    partial class DatasetNativeStateHandle
    {
        /// <summary>Übernimmt einen mit NativeMethods.New angelegten Zustand.</summary>
        internal DatasetNativeStateHandle(IntPtr pState)
            : this()
        {
            SetHandle(pState);
        }
    }

    partial class LayerNativeStateHandle
    {
        internal LayerNativeStateHandle(IntPtr pState)
            : this()
        {
            SetHandle(pState);
        }
    }

    partial class OGRDataSourceCreatorNativeStateHandle
    {
        internal OGRDataSourceCreatorNativeStateHandle(IntPtr pState)
            : this()
        {
            SetHandle(pState);
        }
    }

    partial class FeatureInfosNativeStateHandle
    {
        internal FeatureInfosNativeStateHandle(IntPtr pState)
            : base(IntPtr.Zero, true)
        {
            SetHandle(pState);
        }

        /// <summary>Gibt das geklonte Feature und den Zustand frei.</summary>
        protected override unsafe bool ReleaseHandle()
        {
            // If the handle is invalid, nothing is freed, but the handle is still cleared and
            // success is reported, so repeated releases are harmless.
            if (!IsInvalid)
            {
                var p = (FeatureInfosNativeState*)handle.ToPointer();
                if (p->pFeature != null)
                {
                    NativeMethods.OGR_F_Destroy((IntPtr)p->pFeature);
                    p->pFeature = null;
                }
                // The feature must be destroyed first because it is reached through the state that
                // this call frees.
                NativeMethods.Delete(p, (ulong)sizeof(FeatureInfosNativeState));
            }
            handle = IntPtr.Zero;
            return true;
        }
    }
}
